using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.Engine
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class GameController : Game
    {
        GameEngine gameEngine;
        public GraphicsDeviceManager graphics;




        public GameController()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // The back buffer matches the shared viewport size so screen coordinates line up with
            // GENERAL.BOUNDING_VIEWPORT.
            graphics.PreferredBackBufferWidth = GENERAL.BOUNDING_VIEWPORT.Width;
            graphics.PreferredBackBufferHeight = GENERAL.BOUNDING_VIEWPORT.Height;
            graphics.IsFullScreen = true;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Fonts must be loaded before GameEngine is built, because MenuHandler measures text
            // with FONTS.ARIAL in its constructor.
            FONTS.LoadContent(Content);
            gameEngine = new GameEngine(this);
            Components.Add(gameEngine);
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Exit is requested by the engine through a flag because the engine has no menu action
            // that closes the game itself.
            if (gameEngine.exit == true)
                Exit();

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            base.Draw(gameTime);
        }
    }
}
