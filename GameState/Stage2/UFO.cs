using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Kolossus_Roar.Camera;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.GameState.Stage2
{
    /// <summary>
    /// Flies in from the right edge of the view and crosses it leftward, against the scroll.
    /// Pooled by Stage2 and turned on again through SetUFO.
    /// </summary>
    class UFO : Sprite
    {
        #region Variables: Private

        Point defFrameSize = new Point(80, 40);
        Point defSheetSize = new Point(1, 0);
        int defMillisecondsPerFrame = 300;

        /// <summary>
        /// Random range divided by 100 = leftward speed on screen, 7 to 9.99 pixels a frame.
        /// </summary>
        Point speedXRan = new Point(700, 1000);
        float cameraSpeedX;

        #endregion
        #region Methods: Constructor

        public UFO(Texture2D inpTex, float inpCameraSpeedX)
            : base(inpTex)
        {
            frameSize = defFrameSize;
            sheetSize = defSheetSize;
            millisecondsPerFrame = defMillisecondsPerFrame;
            startFrame = Point.Zero;
            currentFrame = startFrame;
            endFrame = defSheetSize;
            cameraSpeedX = inpCameraSpeedX;
        }

        #endregion
        #region Methods: Update

        public void Update(GameTime gameTime, Camera2D camera)
        {
            position.X += speed.X;

            // Gone once wholly behind the camera's left edge.
            if (position.X + frameSize.X < camera._position.X)
                alive = false;

            base.UpdateLoop(gameTime);
        }

        #endregion
        #region Methods: Misc

        public void SetUFO(float inpCameraX)
        {
            alive = true;

            // Just past the right edge of the view, at a random height on screen.
            position.X = inpCameraX + GENERAL.BOUNDING_VIEWPORT.Width;
            position.Y = GENERAL.RND.Next(0, GENERAL.BOUNDING_VIEWPORT.Height - frameSize.Y);

            // The camera moves cameraSpeedX a frame, so the world speed adds it back.
            speed.X = cameraSpeedX - (float)(GENERAL.RND.Next(speedXRan.X, speedXRan.Y)) / 100;
        }

        #endregion
    }
}
