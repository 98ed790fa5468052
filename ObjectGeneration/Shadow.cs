namespace Kolossus_Roar.ObjectGeneration
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// The shadow under a character's feet. It follows its owner at a fixed offset, and its
    /// position on the floor is what Stage 1 sorts and collides by.
    /// </summary>
    internal class Shadow : Sprite
    {
        #region member variables
        /// <summary>
        /// Size of the collision area; only Width and Height are used.
        /// </summary>
        private Rectangle collisionSize;

        /// <summary>
        /// Offset from the owner's position to the shadow's position.
        /// </summary>
        private Vector2 posAdj;
        #endregion
        #region constructor
        public Shadow(Texture2D inpTex, Vector2 inpPos, Rectangle inpCollisionSize, Vector2 inpPosAdj)
            : base(inpTex)
        {
            this.collisionSize = inpCollisionSize;
            this.posAdj = inpPosAdj;
            this.Update(inpPos);
        }
        #endregion
        #region update methods
        /// <summary>
        /// Puts the shadow at the owner's position plus the offset.
        /// </summary>
        public void Update(Vector2 inpOwnerPos)
        {
            this.position = inpOwnerPos + this.posAdj;
        }

        /// <summary>
        /// The shadow's vertical centre, used as the owner's depth on the floor.
        /// </summary>
        public float CenterY()
        {
            return this.position.Y + this.frameSize.Y / 2f;
        }

        /// <summary>
        /// The collision size placed at the shadow's position.
        /// </summary>
        public Rectangle CollisionsRect()
        {
            return new Rectangle((int)this.position.X, (int)this.position.Y, this.collisionSize.Width, this.collisionSize.Height);
        }
        #endregion
    }
}
