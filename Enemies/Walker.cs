using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Camera;

namespace Kolossus_Roar.Enemies
{
    /// <summary>
    /// Stage 1 enemy that walks at the player along the floor and explodes when a roar's shadow
    /// meets its own. Pooled by Stage1 and brought back with Reset.
    /// </summary>
    class Walker : Sprite
    {
        Rectangle shadowRect = new Rectangle(0, 0, 37, 15);

        Shadow shadow;
        SoundEffect explosionSound;

        int boundryTop;

        /// <summary>
        /// True from the hit until the walker is gone; Stage1 skips exploding walkers.
        /// </summary>
        public bool explode = false;
        int explodeTimer = 0, explodeMilliseconds = 600;

        int millisecondsPerFrameDefault = 300;
        Point frameSizeDefault = new Point(60, 82),
              sheetSizeDefault = new Point(1, 1),
              startFrameWalk = new Point(0, 0),
              endFrameWalk = new Point(1, 0),
              startFrameExplode = new Point(0, 1),
              endFrameExplode = new Point(1, 1);
        /// <summary>
        /// Per-frame step in pixels on each axis, slower than the player's 2 across.
        /// </summary>
        Vector2 speedBase = new Vector2(1, 1);

        public Walker(int inpBoundryRight, int inpBoundryLeft, int inpBoundryTop, int inpBoundryBottom, Vector2 inpPos, Texture2D inpShadowTex, Texture2D inpTexImg, SoundEffect inpExplosion) : base(inpTexImg)
        {
            millisecondsPerFrame = millisecondsPerFrameDefault;
            frameSize = frameSizeDefault;
            sheetSize = sheetSizeDefault;

            // Walkers come in from off screen, so only the top of the floor band holds them.
            boundryTop = inpBoundryTop;

            explosionSound = inpExplosion;

            // The same shadow placement as the player's, so equal positions mean equal depths.
            shadow = new Shadow(inpShadowTex, inpPos, shadowRect,
                                new Vector2((frameSize.X / 2) - (inpShadowTex.Width / 2), frameSize.Y - (inpShadowTex.Height / 2)));

            Reset(inpPos);
            alive = false;

            node = new Sprite.Node(guid);
        }

        public void Reset(Vector2 inpPos)
        {
            position = inpPos;
            speed = Vector2.Zero;
            alive = true;
            explode = false;
            explodeTimer = 0;

            startFrame = startFrameWalk;
            currentFrame = startFrame;
            endFrame = endFrameWalk;
            ResetFramerate();

            shadow.Update(position);
        }

        /// <summary>
        /// Points the speed at the player's position on each axis.
        /// </summary>
        public void MoveTowardPlayer(Vector2 inpPlayerPos)
        {
            speed.X = Math.Sign(inpPlayerPos.X - position.X) * speedBase.X;
            speed.Y = Math.Sign(inpPlayerPos.Y - position.Y) * speedBase.Y;
        }

        public override void Update(GameTime gameTime)
        {
            if (!explode)
            {
                position += speed;
                if (position.Y < boundryTop)
                    position.Y = boundryTop;

                // The sheet faces left, so walking right flips it.
                if (speed.X > 0)
                    spriteEffect = SpriteEffects.FlipHorizontally;
                else if (speed.X < 0)
                    spriteEffect = SpriteEffects.None;

                UpdateLoop(gameTime);
            }
            else
            {
                // The explosion plays once and the walker is gone when its time is up.
                explodeTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (explodeTimer >= explodeMilliseconds)
                    alive = false;

                base.Update(gameTime);
            }

            shadow.Update(position);
        }

        public void Explode()
        {
            explode = true;
            explosionSound.Play();

            startFrame = startFrameExplode;
            currentFrame = startFrame;
            endFrame = endFrameExplode;
        }

        public float ShadowPosY()
        {
            return shadow.CenterY();
        }

        public Rectangle ShadowCol()
        {
            return shadow.CollisionsRect();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            shadow.layerDepth = layerDepth - 0.0000001f;
            shadow.Draw(gameTime, spriteBatch, camera);

            base.Draw(gameTime, spriteBatch, camera);
        }
    }
}
