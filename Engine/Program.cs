/*
 * Entry point that creates the game controller, runs its loop, and disposes of it when the loop
 * returns.
 */
namespace Kolossus_Roar.Engine
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (GameController game = new GameController())
            {
                game.Run();
            }
        }
    }
}
