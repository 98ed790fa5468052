using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Kolossus_Roar.Global_Variables
{
    /// <summary>
    /// Fonts shared across the game; they stay null until LoadContent runs.
    /// </summary>
    class FONTS
    {
        public static SpriteFont ARIAL;
        public static SpriteFont BIG_ARIAL;

        public static void LoadContent(ContentManager content)
        {
            ARIAL = content.Load<SpriteFont>("Fonts\\Arial");
            BIG_ARIAL = content.Load<SpriteFont>("Fonts\\BigArial");
        }
    }
}
