using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Camera;

namespace Kolossus_Roar.GameStates
{
    /// <summary>
    /// A game screen whose Update returns true to keep playing; the engine returns to the menu when
    /// it returns false.
    /// </summary>
    class InGame : DrawableGameComponent
    {
        Camera2D camera;

        bool pause;


        public InGame(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
        }

        public void Reset()
        {
        }

        public virtual bool Update(GameTime gameTime, GamePadState state, GamePadState stateOld)
        {
            // Always true, so the engine stays in InGame once it gets there.
            return true;
        }

        public void Pause()
        {
        }

        public void Unpause()
        {
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }

    }
}
