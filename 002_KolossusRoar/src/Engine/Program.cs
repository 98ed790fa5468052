#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Kolossus_Roar.Engine
{
    static class Program
    {
        static void Main(string[] args)
        {
            // Disposing the game when Run returns releases its graphics resources on exit.
            using (GameController game = new GameController())
            {
                game.Run();
            }
        }
    }
}
