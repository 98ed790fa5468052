/*
 * A rising rocket. SetRocketShip revives it at the viewport bottom, with X offset by a random
 * amount in the viewport's X-to-Width range, and gives it a random upward speed. Update moves it
 * by its speed, marks it not alive once it is fully above the top edge, then loops its animation.
 * Once alive goes false, the instance can be reused by calling SetRocketShip again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Kolossus_Roar.Camera;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.GameState.Stage2
{
    class RocketShip : Sprite
    {
        #region Variables: Private

        Point defFrameSize = new Point(57, 226);
        Point defSheetSize = new Point(1, 0);
        int defMillisecondsPerFrame = 300;

        
        Point speedYRan = new Point(200, 500); // Random range divided by 100 = Speed; (ex: 150 / 100 = 1.5 speed)
        
        #endregion
        #region Methods: Constructor

        public RocketShip(Texture2D inpTex, float inpCameraSpeedX)
            : base(inpTex)
        {
            frameSize = defFrameSize;
            sheetSize = defSheetSize;
            millisecondsPerFrame = defMillisecondsPerFrame;
            startFrame = Point.Zero;
            currentFrame = startFrame;
            // The animation ends at the sheet size (1,0).
            endFrame = defSheetSize;
            speed.X = inpCameraSpeedX;
        }

        #endregion
        #region Methods: Update

        public override void Update(GameTime gameTime)
        {
            this.Move();
            this.OutOfBounds();
            base.UpdateLoop(gameTime);
        }

        private void Move()
        {
            position.X += speed.X;
            position.Y += speed.Y;            
        }

        private void OutOfBounds()
        {
            // The frame is 226 tall, so alive turns false at Y of -226 or less, once the bottom
            // edge has passed 0.
            if (position.Y <= -frameSize.Y)
                alive = false;
        }

        #endregion
        #region Methods: Draw

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            base.Draw(gameTime, spriteBatch, camera);
        }

        #endregion
        #region Methods: Misc

        public void SetRocketShip(float inpPosX, float inpSpeedX)
        {
            alive = true;
            
            position.X = inpPosX + GENERAL.RND.Next(GENERAL.BOUNDING_VIEWPORT.X, GENERAL.BOUNDING_VIEWPORT.Width);
            position.Y = GENERAL.BOUNDING_VIEWPORT.Height;            
            speed.X = inpSpeedX;

            // Next(200, 500) returns 200 to 499, so speed.Y runs from -2.00 to -4.99 per Update.
            // Negative values move the rocket upward.
            speed.Y = -(float)(GENERAL.RND.Next(speedYRan.X, speedYRan.Y)) / 100;            
        }

        #endregion

    }
}
