namespace Kolossus_Roar.ObjectGeneration
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Kolossus_Roar.Camera;

    /// <summary>
    /// A still picture, or the part of it that textureImageRect cuts out, drawn at its position.
    /// </summary>
    internal class Background : Sprite
    {
        #region member variables
        /// <summary>
        /// The part of the texture that is drawn. It starts as the whole texture; callers shrink
        /// its Width and Height to draw less of it (tracers, lasers, health bars).
        /// </summary>
        public Rectangle textureImageRect;
        #endregion
        #region constructor
        public Background(Texture2D inpTex, Vector2 inpPos)
            : base(inpTex)
        {
            this.textureImageRect = new Rectangle(0, 0, inpTex.Width, inpTex.Height);
            this.position = inpPos;
        }
        #endregion
        #region drawing methods
        /// <summary>
        /// Draws textureImageRect at the camera's view of position, scaled and rotated about origin.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            spriteBatch.Draw(this.textureImage, camera.Transform(this.position), this.textureImageRect,
                this.color, this.rotation, this.origin, this.scale, this.spriteEffect, this.layerDepth);
        }

        /// <summary>
        /// Draws textureImageRect at position in screen coordinates, for screens and overlays.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.textureImage, this.position, this.textureImageRect,
                this.color, this.rotation, this.origin, this.scale, this.spriteEffect, this.layerDepth);
        }
        #endregion
    }
}
