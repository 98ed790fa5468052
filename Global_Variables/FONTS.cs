/*
 * Holds three shared fonts loaded from content. They are null until LoadContent runs, and
 * MenuHandler's measuring constructor reads ARIAL.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Kolossus_Roar.Global_Variables
{
    class FONTS
    {
        public static SpriteFont ARIAL, BIG_ARIAL, SMALL_ARIAL;


        public static void LoadContent(ContentManager content)
        {
            ARIAL = content.Load<SpriteFont>("Fonts\\Arial");
            BIG_ARIAL = content.Load<SpriteFont>("Fonts\\BigArial");
            SMALL_ARIAL = content.Load<SpriteFont>("Fonts\\SmallArial");
        }
    }
}
