/*
 * Runs a falling asteroid. SetAsteroid places it just above the top at a random X and lets it fall
 * 4 pixels per update. Bounce sends it up and sideways once, and while bouncing it shrinks by 0.02
 * per update until its scale reaches zero. It also dies below the viewport or when far above the
 * top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Camera;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.GameState.Stage3
{
    class Asteroid : Sprite
    {
        /// <summary>
        /// posXRan holds the spawn X range: X is the minimum and Y the maximum. The maximum
        /// subtracts the frame width so the frame starts inside the bounding area.
        /// </summary>
        Point defFrameSize = new Point(171, 144),
              defSheetSize = new Point(1, 0),
              posXRan; //min and max
        int defMillisecondsPerFrame = 300;
        float scaleDef = 1, scaleDec = 0.02f, defSpeedY = 4;
        public bool bouncing = false;
        /// <summary>
        /// Launch speeds for a bounce: 6 pixels upward per update, and up to 8 sideways.
        /// </summary>
        float bounceYPowMax = -6, bounceXPowMax = 8;

        public Asteroid(Texture2D inpTex) : base (inpTex)
        {
            frameSize = defFrameSize;
            sheetSize = defSheetSize;
            millisecondsPerFrame = defMillisecondsPerFrame;

            startFrame = Point.Zero;
            currentFrame = startFrame;

            endFrame = defSheetSize;

            posXRan.X = GENERAL.BOUNDING_VIEWPORT_20P.X;
            posXRan.Y = GENERAL.BOUNDING_VIEWPORT_20P.Width - frameSize.X;

            speed.Y = defSpeedY;

            scale = scaleDef;
        }

        public override void Update(GameTime gameTime)
        {

            Move();
            OutOfBounds();
            UpdateLoop(gameTime);
        }

        void Move()
        {
            if (!bouncing)
                position.Y += speed.Y;
            else
            {
                // Starting from scale 1, about 50 bouncing updates shrink it to zero.
                scale -= scaleDec;
                if (scale <= 0)
                    alive = false;

                position.X += speed.X;
                position.Y += speed.Y;
            }
        }

        void OutOfBounds()
        {
            // The upper exit lies two frame heights above the top: -288 for the 144-pixel frame.
            if (position.Y > GENERAL.BOUNDING_VIEWPORT.Height)
                alive = false;
            else if (position.Y <= -frameSize.Y * 2)
                alive = false;
        }

        public void Bounce(float inpXPerc)
        {
            if (!bouncing)
            {
                // inpXPerc scales the sideways push; 0.5 gives 4 pixels per update. Later calls
                // while bouncing are ignored.
                speed.X = inpXPerc * bounceXPowMax;
                speed.Y = bounceYPowMax;
                bouncing = true;
            }
        }

        void Reset()
        {
            speed.Y = defSpeedY;
            speed.X = 0;
        }

        public void SetAsteroid()
        {
            alive = true;
            bouncing = false;
            scale = scaleDef;
            // Random.Next excludes its upper bound, so X stays below posXRan.Y.
            position.X = GENERAL.RND.Next(posXRan.X, posXRan.Y);
            position.Y = -frameSize.Y;
            speed.Y = defSpeedY;
            speed.X = 0;
        }
        
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            base.Draw(gameTime, spriteBatch, camera);
        }

        public override Rectangle collisionRect
        {
            get
            {
                // The box shrinks with scale but stays anchored at the top-left; at scale 0.5 it
                // is 85 by 72.
                return new Rectangle((int)position.X, (int)position.Y, (int)(frameSize.X * scale), (int)(frameSize.Y * scale));
            }
        }
    }
}
