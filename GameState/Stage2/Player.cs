/*
 * Drives the player sprite from a gamepad. Each Update may start a roar dash, drifts the sprite
 * forward, clamps it to a border region around the camera, then moves the head and a trail of
 * tracers to follow it. A fresh A press with the left stick tilted sets a speed that Movement
 * applies for 400 ms. The attacking flag also blocks a new roar for 400 ms. Tracers form a 30-slot
 * ring, and Reset collapses them onto the current position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Camera;
using Kolossus_Roar.Characters;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Global_Variables;
using System.Diagnostics;

namespace Kolossus_Roar.GameState.Stage2
{
    class Player : Sprite
    {
        #region Variables: Private

        SoundEffect roarSound;

        private int boundryRight;
        private int boundryLeft;
        private int boundryTop;
        private int boundryBottom;

        /// <summary>
        /// The total dash speed, shared between the X and Y axes in proportion to the stick tilt.
        /// </summary>
        Vector2 roarPropulsion = new Vector2(10 , 10);
        private float thumbLeftComb;

        private int dashTimer = 0;
        private int dashMilliseconds = 400;
        private bool dashing = false;
        /// <summary>
        /// The upper bound that each speed axis is clamped to after a roar.
        /// </summary>
        Vector2 roarPropulsionCap = new Vector2(14, 14); 

        /// <summary>
        /// Constant forward drift added to X on every Update, whether or not the player is dashing.
        /// </summary>
        float cameraSpeedX = 5;

        private int attackTimer = 0;
        private int attackMilliseconds = 400;
        private bool attacking = false;

        Background head;
        Vector2 headPosAdj;

        /// <summary>
        /// Ring of trail sprites. traceNumNext is the slot to overwrite next.
        /// </summary>
        Tracer[] tracer = new Tracer[30];
        Vector2 tracerPosAdj = new Vector2(-5, 20);
        Vector2 tracerPos;
        int traceNumNext = 0;

        #endregion
        #region Methods: Constructor

        public Player(Vector2 inpPos, SoundEffect inpRoarSound, Texture2D inpTexImg, 
            Texture2D inpTexHead, Texture2D inpTracer1Tex, Texture2D inpTracer2Tex, Texture2D inpTracer3Tex)
            : base(inpTexImg)
        {
            this.position = inpPos;
            this.roarSound = inpRoarSound;

            alive = true;

            // Right and Bottom take Width and Height, so all four values act as offsets from the
            // camera position in PreventOutOfBounds.
            boundryRight = GENERAL.BOUNDING_VIEWPORT_20P.Width;
            boundryLeft = GENERAL.BOUNDING_VIEWPORT_20P.X;
            boundryTop = GENERAL.BOUNDING_VIEWPORT_20P.Y;
            boundryBottom = GENERAL.BOUNDING_VIEWPORT_20P.Height;

            head = new Background(inpTexHead, Vector2.Zero);
            // The offset comes from the head texture width minus the body frame width minus 10,
            // and the head rect Y minus 13. PositionHead reapplies it every frame.
            headPosAdj = new Vector2(head.textureImageRect.Width - frameSize.X - 10, head.textureImageRect.Y - 13);
            head.position.X = position.X + headPosAdj.X;
            head.position.Y = position.Y + headPosAdj.Y;
            head.layerDepth = .5f;

            spriteEffect = SpriteEffects.FlipHorizontally;
            head.spriteEffect = SpriteEffects.FlipHorizontally;            

            for (int i = 0; i < tracer.Length; i++)
                tracer[i] = new Tracer(inpTracer1Tex, inpTracer2Tex, inpTracer3Tex);            
        }

        public void Restart()
        {
            dashTimer = 0;
            dashing = false;
        }

        #endregion
        #region Methods: Update

        /// <summary>
        /// The attack check runs before Movement, so a new dash moves the sprite in the same frame.
        /// Clamping runs before the head and tracers are placed, so they follow the corrected
        /// position.
        /// </summary>
        public void Update(GameTime gameTime, Camera2D camera, GamePadState state, GamePadState stateOld)
        {
            
            if (!attacking)
            {
                this.Attack(state, stateOld);
            }
            else
            {
                // While attacking, the timer counts up. Once 400 ms pass, the next press can roar
                // again.
                attackTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (!(attackTimer < attackMilliseconds))
                {
                    attackTimer = 0;
                    attacking = false;
                }
            }


            this.Movement(gameTime);
            this.PreventOutOfBounds(camera);
            this.PositionHead();

            this.Trace();

            

            base.Update(gameTime);
        }

        private void Attack(GamePadState state, GamePadState stateOld)
        {
            // Edge detection: only a press this frame after a release last frame counts, so
            // holding A does not repeat.
            if (state.Buttons.A == ButtonState.Pressed && stateOld.Buttons.A == ButtonState.Released)
            {
                // A 0.2 dead zone on either axis. It guarantees thumbLeftComb is above 0.2, so the
                // divisions below are safe.
                if (state.ThumbSticks.Left.Y > .2 || state.ThumbSticks.Left.Y < -.2 ||
                    state.ThumbSticks.Left.X > .2 || state.ThumbSticks.Left.X < -.2)
                {
                    // Sound
                    roarSound.Play();
                                        
                    thumbLeftComb = Math.Abs(state.ThumbSticks.Left.Y) + Math.Abs(state.ThumbSticks.Left.X); 
                    // Example: stick X 0.6, Y 0.2 gives comb 0.8, speed.Y = 10 * (-0.2 / 0.8) =
                    // -2.5 and speed.X = 10 * 0.75 = 7.5. Y is negated because stick up is
                    // positive while screen Y grows downward.
                    speed.Y = roarPropulsion.Y * (-state.ThumbSticks.Left.Y / thumbLeftComb);                    
                    if (speed.Y >= roarPropulsionCap.Y)
                        speed.Y = roarPropulsionCap.Y;

                    speed.X = roarPropulsion.X * (state.ThumbSticks.Left.X / thumbLeftComb);
                    if (speed.X >= roarPropulsionCap.X)
                        speed.X = roarPropulsionCap.X;                                        

                    dashing = true;
                    attacking = true;
                }
            }
        }

        private void Movement(GameTime gameTime)
        {
            position.X += cameraSpeedX;

            if (dashing)
            {
                dashTimer += gameTime.ElapsedGameTime.Milliseconds;
                // The dash moves the sprite for up to 400 ms. The tick that passes the limit ends
                // the dash without moving it.
                if (dashTimer <= dashMilliseconds)
                {
                    position.Y += speed.Y;
                    position.X += speed.X;
                }
                else
                {
                    dashing = false;
                    dashTimer = 0;
                }
            }                                   
        }

        private void PreventOutOfBounds(Camera2D camera)
        {
            // X is kept between the camera's left border and right border. The full texture width
            // is used for the right edge.
            if (position.X < camera._position.X + boundryLeft)
                position.X = camera._position.X + boundryLeft;
            else
                if (position.X + textureImage.Width > camera._position.X + boundryRight)
                    position.X = camera._position.X + boundryRight - textureImage.Width;

            if (position.Y < camera._position.Y + boundryTop)
                position.Y = boundryTop;
            else
                if (position.Y + textureImage.Height > camera._position.Y + boundryBottom)
                    position.Y = boundryBottom - textureImage.Height;
        }

        private void PositionHead()
        {
            head.position.X = position.X + headPosAdj.X;
            head.position.Y = position.Y + headPosAdj.Y;
        }

        private void Trace()
        {
            tracerPos.X = position.X + tracerPosAdj.X;
            tracerPos.Y = position.Y + tracerPosAdj.Y;
            // One slot is refreshed per Update, so the trail spans the last 30 positions.
            tracer[traceNumNext].Update(tracerPos);

            if (traceNumNext == tracer.Length - 1)
                traceNumNext = 0;
            else
                traceNumNext++;

        }

        /// <summary>
        /// Moves every tracer to the current point, so the trail shows no streak from an earlier
        /// position.
        /// </summary>
        public void Reset()
        {
            tracerPos.X = position.X + tracerPosAdj.X;
            tracerPos.Y = position.Y + tracerPosAdj.Y;
            for (int i = 0; i < tracer.Length; i++)
            {
                tracer[i].Update(tracerPos);
            }
        }

        #endregion
        #region Methods: Draw

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            // Draw order puts the tracers first, then the head, then the body.
            for (int i = 0; i < tracer.Length; i++)
                tracer[i].Draw(gameTime, spriteBatch, camera);
            head.Draw(gameTime, spriteBatch, camera);
            base.Draw(gameTime, spriteBatch, camera);
        }

        #endregion
        #region Methods: Misc

        public Rectangle GetHead()
        {
            // World-space rectangle of the head, with the position truncated to int and the size
            // taken from the head texture rect.
            return new Rectangle((int)head.position.X, (int)head.position.Y, head.textureImageRect.Width, head.textureImageRect.Height);
        }

        #endregion

    }
}
