/*
 * A stage component that keeps a game-over flag, which starts false and is cleared again by Reset.
 * Its Update and Draw overloads take gamepad states, a sprite batch and a camera, and their bodies
 * are empty, so subclasses can override them.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Kolossus_Roar.GameState;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Global_Variables;
using Kolossus_Roar.Camera;
#endregion

namespace Kolossus_Roar.GameState.Stage
{
    class Stage1 : DrawableGameComponent
    {
        /// <summary>
        /// Nothing shown here sets this to true.
        /// </summary>
        public bool gameOver = false;


        public Stage1(Game game) : base(game)
        {
            

        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// resets values to defaults WITHOUT contacting the xml file
        /// </summary>
        public void Reset()
        {
            gameOver = false;

        }


        /// <summary>
        /// passing of values in most of legacy code
        /// </summary>
        public virtual void Update(GamePadState state, GamePadState stateOld, GameTime gameTime, Camera2D camera)
        {
             
        }

        /// <summary>
        /// This is an overload, not an override of Draw(GameTime), so the framework's component
        /// loop will not call it and the owner must call it directly.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {

        }
    }
}
