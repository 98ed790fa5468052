/*
 * A short-lived animated sprite for stage 2. The constructor sets up a 40×40 animation running
 * from frame (0,0) to (6,0) at 300 ms per frame. Each Update moves the sprite by its speed and
 * adds the elapsed milliseconds to a timer. Once two seconds have built up, Reset marks it not
 * alive, and then the base Sprite update runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Kolossus_Roar.GameState.Stage2
{
    class RoarS2 : ObjectGeneration.Sprite
    {
        /// <summary>
        /// Compared against lifeTimer, which sums elapsed game time. The lifetime is therefore
        /// about two seconds whatever the frame rate.
        /// </summary>
        private int lifeMilliseconds = 2000;
        private int lifeTimer = 0;
        public Vector2 speedBase = new Vector2(6, 3);
        private int millisecondsPerFrameDefault = 300;
        private Point frameSizeDefault = new Point(40, 40);
        private Point sheetSizeDefault = new Point(6, 0);
        private Point startFrameDefault = new Point(0, 0);
        private Point endFrameDefault = new Point(6, 0);
        public RoarS2(Texture2D inpTexImg) : base(inpTexImg)
        {
            frameSize = frameSizeDefault;
            sheetSize = sheetSizeDefault;
            startFrame = startFrameDefault;
            currentFrame = startFrameDefault;
            endFrame = endFrameDefault;
            millisecondsPerFrame = millisecondsPerFrameDefault;
        }
        /// <summary>
        /// Clears the timer and the animation and marks the sprite not alive. Position and speed
        /// are left unchanged, so whatever revives it has to set them again.
        /// </summary>
        public void Reset()
        {
            lifeTimer = 0;
            currentFrame = startFrameDefault;
            alive = false;
            ResetFramerate();
        }
        public void Update(GameTime gameTime)
        {
            // Speed is added once per call and is not scaled by elapsed time, so the distance
            // covered per second depends on the update rate.
            position.X += speed.X;
            position.Y += speed.Y;
            lifeTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (lifeTimer >= lifeMilliseconds)
                Reset();
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera.Camera2D camera)
        {  
            base.Draw(gameTime, spriteBatch, camera);
        }
    }
}
