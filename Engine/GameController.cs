/*
 * Hosts the game loop. The constructor sizes a windowed back buffer from
 * GENERAL.BOUNDING_VIEWPORT. Initialize loads the shared fonts and registers a GameEngine as a
 * component, so the framework updates and draws it. Each Update checks the engine's exit flag to
 * end the game.
 */
namespace Kolossus_Roar.Engine
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Kolossus_Roar.Global_Variables;

    public class GameController : Microsoft.Xna.Framework.Game
    {
        public GraphicsDeviceManager graphics;
        GameEngine gameEngine;

        public GameController()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = GENERAL.BOUNDING_VIEWPORT.Width;
            graphics.PreferredBackBufferHeight = GENERAL.BOUNDING_VIEWPORT.Height;
            graphics.IsFullScreen = false;
        }

        protected override void Initialize()
        {
            // Fonts are loaded before the engine exists, so they are ready when base.Initialize
            // initializes the registered components.
            FONTS.LoadContent(Content);
            gameEngine = new GameEngine(this);
            Components.Add(gameEngine);
   	        base.Initialize();
        }

        protected override void LoadContent()
        {
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            if (gameEngine.exit)
                Exit();

   	        base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            base.Draw(gameTime);
        }
    }
}
