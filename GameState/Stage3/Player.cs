/*
 * The stage 3 player sprite. The left thumbstick moves it sideways, and holding A makes it roar
 * with a bubble. Update allows movement only when the player is not attacking. It then runs
 * Attack, clamps the position to camera-relative bounds, advances the bubble while it is visible,
 * and finishes with the base Sprite update. Attack switches the sprite between its move and bubble
 * frames and starts or stops a looping roar sound. BounceXPercent turns the point where an object
 * meets the bubble into a signed, scaled horizontal bounce factor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Kolossus_Roar.GameState.Stage3
{
    class Player : ObjectGeneration.Sprite
    {
        /// <summary>
        /// Copied from BOUNDING_VIEWPORT_20P. Width and Height are used as right and bottom edge
        /// coordinates, not as sizes, and PreventOutOfBounds adds the camera position to all four.
        /// </summary>
        int boundryRight;
        int boundryLeft;
        int boundryTop;
        int boundryBottom;
        Point frameSizeDef = new Point(60, 82);
        Point sheetSizeDef = new Point(1,0);
        Point startFrameMove = new Point(0, 0);
        Point endFrameMove = new Point(0, 0);
        Point startFrameBubble = new Point(1, 0);
        Point endFrameBubble = new Point(1, 0);
        public RoarBubble bubble;
        /// <summary>
        /// Offset from the player's position to the bubble's top-left. Y is applied once in the
        /// constructor, because nothing here moves the player vertically. X is applied on every
        /// update while A is held.
        /// </summary>
        Vector2 bubblePosAdj = new Vector2(-90, -95);
        bool attacking = false;
        /// <summary>
        /// bounceXMulti scales every BounceXPercent result. bounceXPercent only holds the
        /// intermediate value.
        /// </summary>
        private float bounceXMulti = .8f; private float bounceXPercent;
        public SoundEffectInstance roarPlayer;

        public Player(Vector2 inpPos, Texture2D inpTexImg, Texture2D inpBubbleTex, SoundEffect inpRoar) : base(inpTexImg)
        {
            position = inpPos;
            alive = true;
            boundryRight = Global_Variables.GENERAL.BOUNDING_VIEWPORT_20P.Width;
            boundryLeft = Global_Variables.GENERAL.BOUNDING_VIEWPORT_20P.X;
            boundryTop = Global_Variables.GENERAL.BOUNDING_VIEWPORT_20P.Y;
            boundryBottom = Global_Variables.GENERAL.BOUNDING_VIEWPORT_20P.Height;

            frameSize = frameSizeDef;
            sheetSize = sheetSizeDef;

            // Pixels per update, applied without time scaling.
            speed.X = 8;

            bubble = new RoarBubble(inpBubbleTex);
            bubble.position.Y = position.Y + bubblePosAdj.Y;

            roarPlayer = inpRoar.CreateInstance();
            // Looping keeps the roar sounding for as long as A is held; Attack stops it when A is
            // released.
            roarPlayer.IsLooped = true;
        }
        public void Update(GameTime gameTime, Camera.Camera2D camera, GamePadState state, GamePadState stateOld)
        {
            if (!attacking)
            {
                Movement(gameTime, state);
                // The animation is rewound only when switching back from the bubble frame, so a
                // player who keeps moving does not restart the animation every update.
                if (startFrame != startFrameMove)
                {
                    startFrame = startFrameMove;
                    currentFrame = startFrame;
                    endFrame = endFrameMove;
                }
            }
            // Runs after Movement, so the player still moves once on the update where A is first
            // pressed.
            Attack(state, stateOld);
            PreventOutOfBounds(camera);
            if (bubble.alive)
                bubble.UpdateLoop(gameTime);
            base.Update(gameTime);
        }
        private void Attack(GamePadState state, GamePadState stateOld)
        {
            // Only the current state is checked, so the attack lasts as long as A is held rather
            // than firing once per press.
            if (state.Buttons.A == ButtonState.Pressed)
            {
                if(roarPlayer.State != SoundState.Playing)
                    roarPlayer.Play();
                attacking = true;
                bubble.alive = true;
                bubble.position.X = position.X + bubblePosAdj.X;
                if (startFrame != startFrameBubble)
                {
                    startFrame = startFrameBubble;
                    currentFrame = startFrame;
                    endFrame = endFrameBubble;
                }
            }
            else
            {
                if (roarPlayer.State == SoundState.Playing)
                    roarPlayer.Stop();
                bubble.alive = false;
                attacking = false;
            }
        }
        private void Movement(GameTime gameTime, GamePadState state)
        {
            // A dead zone of 0.2 on either side. Past it, the player moves at full speed
            // regardless of how far the stick is tilted.
            if (state.ThumbSticks.Left.X > 0.2f)
            {
                position.X += speed.X;
            }
            else if (state.ThumbSticks.Left.X < -0.20)
            {
                position.X -= speed.X;
            }
        }
        private void PreventOutOfBounds(Camera.Camera2D camera)
        {
            // The right edge is tested with the full texture width, not frameSize.
            if (position.X < camera._position.X + boundryLeft)
                position.X = camera._position.X + boundryLeft;
            else if (position.X + textureImage.Width > camera._position.X + boundryRight)
                position.X = camera._position.X + boundryRight - textureImage.Width;                

            if (position.Y < camera._position.Y + boundryTop)
                position.Y = boundryTop;
            else if (position.Y + textureImage.Height > camera._position.Y + boundryBottom)
                position.Y = boundryBottom - textureImage.Height;
        }
        /// <summary>
        /// Returns the offset of the object's centre from the bubble's centre, scaled by 0.8 and
        /// not clamped. With bubble X = 100 (half-width 121, centre 221) and an object 40 wide at X
        /// = 250 (centre 270), the first branch gives (170 − 121) / 121 ≈ 0.405, times 0.8 ≈ 0.32.
        /// With the same object at X = 130 (centre 150), the second branch gives (150 − 80) / 141 ≈
        /// 0.496, then −(1 − 0.496) ≈ −0.504, times 0.8 ≈ −0.40.
        /// </summary>
        public float BounceXPercent(float inpPosX, int inpFrameSizeX)
        {
            if (inpPosX + inpFrameSizeX / 2 >= bubble.position.X + bubble.frameSize.X / 2)
            {
                bounceXPercent = inpPosX - bubble.position.X + inpFrameSizeX / 2;
                bounceXPercent = (bounceXPercent - bubble.frameSize.X / 2) / (bubble.frameSize.X / 2);
            }
            else
            {
                inpPosX += inpFrameSizeX / 2;
                bounceXPercent = inpPosX - (bubble.position.X - inpFrameSizeX / 2);
                // The left side divides by the bubble half-width plus the object half-width. The
                // result reaches −1 when the object's centre is one object half-width left of the
                // bubble's X. The right side divides by the bubble half-width alone.
                bounceXPercent /= bubble.frameSize.X / 2 + inpFrameSizeX / 2;
                bounceXPercent = -(1 - bounceXPercent);
            }
            bounceXPercent *= bounceXMulti;
            return bounceXPercent;
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera.Camera2D camera)
        {
            // The bubble is drawn before the player in call order; it appears only while A is
            // held.
            if (bubble.alive)
                bubble.Draw(gameTime, spriteBatch, camera);
            base.Draw(gameTime, spriteBatch, camera);
        }
    }
}
