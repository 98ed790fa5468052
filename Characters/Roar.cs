/*
 * A short-lived animated sprite with its own shadow. Each Update moves it by speed, drags the
 * shadow along and steps the animation. After 2000 ms of game time it calls Reset, which clears
 * alive. The shadow is drawn just before the sprite and gives callers its centre Y and collision
 * rectangle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using Kolossus_Roar.Camera;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.Characters
{
    class Roar : Sprite
    {
        private Shadow shadow;

        private Vector2 shadowPosAdj;

        //default frame sizes
        private int millisecondsPerFrameDefault = 300;
        private Point frameSizeDefault = new Point(38, 35);
        private Point sheetSizeDefault = new Point(1, 0);
        private Point startFrameDefault = new Point(0, 0);
        private Point endFrameDefault = new Point(1, 0);

        private int lifeMilliseconds = 2000;
        private int lifeTimer = 0;

        public Vector2 speedBase = new Vector2(6, 3);

        private Rectangle shadowRect = new Rectangle(0, 0, 37, 15);
        /// <summary>
        /// The frame fields are set before the shadow is built because the shadow offset reads
        /// frameSize. With the 38x35 frame the offset is 19 minus half the shadow texture width
        /// across, and 35 minus half its height plus 20 down, using integer division.
        /// </summary>
        public Roar(Texture2D inpShadowTex, Texture2D inpTexImg) :base(inpTexImg)
        {
            
            frameSize = frameSizeDefault;
            sheetSize = sheetSizeDefault;
            startFrame = startFrameDefault;
            currentFrame = startFrameDefault;
            endFrame = endFrameDefault;
            millisecondsPerFrame = millisecondsPerFrameDefault;

            shadow = new Shadow(inpShadowTex, new Vector2(position.X + shadowPosAdj.X, position.Y + shadowPosAdj.Y), shadowRect, new Vector2(frameSize.X / 2 - inpShadowTex.Width / 2, frameSize.Y - inpShadowTex.Height / 2 + 20));

            node = new Node(guid);
        }
        /// <summary>
        /// Puts the roar back on its first frame with a zero timer and alive false. It does not
        /// move it or change its speed.
        /// </summary>
        public void Reset()
        {
            lifeTimer = 0;
            currentFrame = startFrameDefault;
            alive = false;
            ResetFramerate();
        }
        /// <summary>
        /// Movement is applied per frame, not scaled by elapsed time.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            position.X += speed.X;
            position.Y += speed.Y;

            //updates the shadow with the position of the main object
            shadow.Update(position);

            lifeTimer += gameTime.ElapsedGameTime.Milliseconds;

            // Once 2000 ms have built up, Reset clears alive and the timer; the animation step
            // below still runs for this frame.
            if (lifeTimer >= lifeMilliseconds)
                Reset();

            // Update the animation images of the unit
            base.UpdateLoop(gameTime);
        }
        public float ShadowPosY()
        {
            return shadow.CenterY();
        }
        public Rectangle ShadowCol()
        {
            return shadow.CollisionsRect();
        }
        public void SetShadowLayerDepth(float inpLayerDepth)
        {
            shadow.layerDepth = inpLayerDepth;
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            shadow.Draw(gameTime, spriteBatch, camera);
            base.Draw(gameTime, spriteBatch, camera);
        }
    }
}
