namespace Kolossus_Roar.ObjectGeneration
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Kolossus_Roar.Camera;
    using Kolossus_Roar.Global_Variables;

    /// <summary>
    /// The main sprite class, holds all the basic data needed for rendering a sprite.
    /// All other sprites should inherit from this class, this class should never be called outright.
    /// </summary>
    internal class Sprite
    {
        #region class variables
        /// <summary>
        /// Represents the level order of sprites.
        /// </summary>
        public class Node
        {
            #region member variables

            /// <summary>
            /// Internal GUID created when sprite is initialized. Should not be changed during runtime.
            /// </summary>
            public Guid guid;

            /// <summary>
            /// Y position used for ordering.
            /// </summary>
            public float posY;

            /// <summary>
            /// Layer depth used for ordering.
            /// </summary>
            public float layerDepth;

            #endregion

            #region constructor
            /// <summary>
            /// When instantiated, we set the GUID given by the sprite.
            /// </summary>
            /// <param name="inpGuid">The internal GUID that was spawned during the sprite creation call.</param>
            public Node(System.Guid inpGuid)
            {
                this.guid = inpGuid;
            }
            #endregion
        }

        #endregion
        #region member variables

        /// <summary>
        /// Custom class for representing the Z axis.
        /// Z axis is pretty much every sprite being drawn on vertex (0, posY, 0).
        /// If two sprites are on the same vertex, this class is utilized to find the order in which they should load.
        /// </summary>
        public Node node;

        /// <summary>
        /// Position after the camera transform.
        /// </summary>
        private Vector2 positionTransform;

        /// <summary>
        /// Internal GUID created when sprite is initialized. Should not be changed during runtime.
        /// </summary>
        public System.Guid guid;

        /// <summary>
        /// Texture that will be utilized to draw the sprite.
        /// </summary>
        public Texture2D textureImage;

        /// <summary>
        /// Represents how big a frame is inside of the animation sheet.
        /// </summary>
        public Point frameSize = new Point();

        /// <summary>
        /// Base X and Y position of where the sprite should be drawn on the screen.
        /// </summary>
        public Vector2 position = Vector2.Zero;

        /// <summary>
        /// Represents where within the animation (sheetSize) sprite is currently on.
        /// currentFrame.X(0) will be the first frame of the animation (. . .)
        /// currentFrame.Y(0) will be the first row of animations (: | :)
        /// Each one corresponging sprite frame inside of the animation: - - (see below)
        /// | - - - - - - - - - - - - - - - : |
        /// | - - - - - - - - - - - - - - - : |
        /// | - - - - - - - - - - - - - - - : |.
        /// </summary>
        public Point currentFrame = Point.Zero;

        /// <summary>
        /// Determines the starting currentFrame (it must be a frame within the animation).
        /// E.G animation image looks like so where | represents row divider and : represents sprite frame.
        /// x(0), y(0), | x(1), y(0), | x(2), y(0), | x(3), y(0),:| x(4), y(0) :| x(5), y(0)
        /// x(0), y(1), | x(1), y(1), | x(2), y(1), | x(3), y(1),:| x(4), y(1) :| x(5), y(1)
        /// x(0), y(2), | x(1), y(2), | x(2), y(2), | x(3), y(2),:| x(4), y(2) :| x(5), y(2)
        /// If you wanted the animation to play from row two, then startFrame.Y would = 1 (0 is the first row).
        /// If you wanted the animation to play from the 4th frame, then you would need to set startFrame.X = 3.
        /// If you wanted to start at 2 row, 5th frame, then you would need to set startFrame = x = 4, y = 1.
        /// </summary>
        public Point startFrame = Point.Zero;

        /// <summary>
        /// Determines the ending currentFrame (it must be a frame within the animation).
        /// E.G animation image looks like so where | represents row divider and : represents sprite frame.
        /// x(0), y(0), | x(1), y(0), | x(2), y(0), | x(3), y(0),:| x(4), y(0) :| x(5), y(0)
        /// x(0), y(1), | x(1), y(1), | x(2), y(1), | x(3), y(1),:| x(4), y(1) :| x(5), y(1)
        /// x(0), y(2), | x(1), y(2), | x(2), y(2), | x(3), y(2),:| x(4), y(2) :| x(5), y(2)
        /// If you wanted the animation to play from row two but stop before the end of the row, then endFrame.Y would = 1 (0 is the first row).
        /// If you wanted the animation to stop on the 4th frame, then you would need to set endFrame.X = 3
        /// If you wanted to end on the 2 row, 5th frame, then you would need to set endFrame = x = 4, y = 1.
        /// </summary>
        public Point endFrame = Point.Zero;

        /// <summary>
        /// Determines how many animation frames there are (XxY).
        /// E.G animation image looks like so where | represents row divider and : represents sprite frame.
        /// x(0), y(0), | x(1), y(0), | x(2), y(0), | x(3), y(0),:| x(4), y(0) :| x(5), y(0)
        /// x(0), y(1), | x(1), y(1), | x(2), y(1), | x(3), y(1),:| x(4), y(1) :| x(5), y(1)
        /// x(0), y(2), | x(1), y(2), | x(2), y(2), | x(3), y(2),:| x(4), y(2) :| x(5), y(2)
        /// If the texture is like, the image above, then the sheetSize.X (the last column at the end of the row) = 5 and sheetSize.Y = 2.
        /// </summary>
        public Point sheetSize = Point.Zero;

        /// <summary>
        /// Milliseconds elapsed since the last frame change.
        /// </summary>
        private int timeSinceLastFrame = 0;

        /// <summary>
        /// This is how long the sprite code will wait before moving to the next frame.
        /// Time is counted in MS (milliseconds -- 1000 milliseconds is one second).
        /// The lower the number the faster the animation will play.
        /// </summary>
        public int millisecondsPerFrame = 0;

        /// <summary>
        /// This flips the rendering of the drawn sprite to either left, right, or vertical.
        /// Use the SpriteEffects enum to access these values.
        /// The format is: sprite.spriteEffect = SpriteEffects.FlipVertically.
        /// </summary>
        public SpriteEffects spriteEffect = SpriteEffects.None;

        /// <summary>
        /// This will be the total rotation of the sprite in correlation with the origin of the sprite.
        /// </summary>
        public float rotation = 0;

        /// <summary>
        /// This is the origin point of the sprite, which is relation to the rotation of the sprite.
        /// 0,0 represents the top left corner of the sprite bounds.
        /// </summary>
        public Vector2 origin = Vector2.Zero;

        /// <summary>
        /// This holds the value for either the pixel next movement location on the X or the Y axis.
        /// </summary>
        public Vector2 speed = Vector2.Zero;

        /// <summary>
        /// When false, disable code and rendering, when true, enable code and rendering.
        /// </summary>
        public bool alive = false;

        /// <summary>
        /// This determines what color to use when rendering the sprite.
        /// </summary>
        public Color color = Color.White;

        /// <summary>
        /// This determines the layer depth, use a decimal value between 0.0f (rendered first - true background effect) and 1.0f (render last - on top of all other sprites).
        /// </summary>
        public float layerDepth = 0.0f;

        /// <summary>
        /// If bigger than one, grow linearly in scale against the X,Y axis. If one or less but larger than zero, shrink linearly against the X,Y axis.
        /// </summary>
        public float scale = 1;
        #endregion
        #region propertie(s)
        /// <summary>
        /// Determines the actual X and Y bounds (size) of the sprite (Ex.: 120x100).
        /// </summary>
        public virtual Rectangle collisionRect
        {
            get
            {
                // The rectangle is built only from the position (truncated to int), the frame size
                // and the frameColAdj values. Rotation, scale and origin do not affect it, even
                // though the pixel tests depend on it.
                return new Rectangle((int)this.position.X, (int)this.position.Y, this.frameSize.X + this.frameColAdjX, this.frameSize.Y + this.frameColAdjY);
            }
        }

        #endregion
        #region main class methods
        /// <summary>
        /// Determined outside of function calls, this is the main sprite method and should be called at the beginning of any other sprite class. 
        /// It takes the the texture and stores the reference for use later on.
        /// - It also sets the frameSize (texture.Width, texture.Height) as the base frame size before it is split into a sprite sheet (later set inside of children classes).
        /// </summary>
        /// <param name="textureImage">Texture image that will be utilized when drawing the sprite.</param>
        public Sprite(Texture2D textureImage)
        {
            // Keep the texture reference; the pixel tests below read this sprite's
            // textureImage.Width and textureData.
            this.textureImage = textureImage;
            // The frame size starts as the whole texture, so a single-image sprite works without
            // setup. Subclasses that use a sheet overwrite frameSize with one cell's size.
            this.frameSize.X = this.textureImage.Width;
            this.frameSize.Y = this.textureImage.Height;
            // Texture2D.GetData needs an array of exactly Width * Height elements. The data is
            // row-major over the whole sheet, not only the current frame, which is why the pixel
            // tests add a frame offset.
            this.textureData = new Color[textureImage.Width * textureImage.Height];
            this.textureImage.GetData(this.textureData);
            // Each sprite gets a new GUID, so two sprites never share one.
            this.guid = System.Guid.NewGuid();
            this.node = new Node(this.guid);
        }
        #endregion
        #region extra methods
        /// <summary>
        /// Resets the last frame time to zero.
        /// </summary>
        protected void ResetFramerate()
        {
            this.timeSinceLastFrame = 0;
        }

        /// <summary>
        /// Goes to the next available frame within the spritesheet.
        /// Once currentFrame reaches endFrame, it stays on endFrame.
        /// </summary>
        public virtual void NextFrame()
        {
            // Step forward unless already sitting on endFrame; together with the clamp below this
            // keeps the frame pinned at the end.
            if (!(this.currentFrame.X == this.endFrame.X && this.currentFrame.Y == this.endFrame.Y))
            {
                this.currentFrame.X++;
            }
            // On rows before the end row, sheetSize.X acts as the column count. For example, with
            // sheetSize.X = 4, stepping from (3,0) gives X = 4, which wraps to (0,1).
            if (this.currentFrame.Y < this.endFrame.Y)
            {
                if (this.currentFrame.X >= this.sheetSize.X)
                {
                    this.currentFrame.X = 0;
                    this.currentFrame.Y += 1;
                }
            }
            else if (this.currentFrame.X >= this.endFrame.X)
            {
                this.currentFrame.X = 0;
                this.currentFrame.Y += 1;
                if (this.currentFrame.Y >= this.endFrame.Y)
                    this.currentFrame = this.endFrame;
            }
        }

        /// <summary>
        /// Goes to the previous frame within the spritesheet.
        /// Once currentFrame reaches startFrame, it stays on startFrame.
        /// </summary>
        public virtual void PreviousFrame()
        {
            // Step back unless already on startFrame.
            if (!(this.currentFrame.X == this.startFrame.X && this.currentFrame.Y == this.startFrame.Y))
            {
                this.currentFrame.X--;
            }
            // Going before startFrame on its row or an earlier row snaps back to startFrame, so
            // the frame never goes below the range.
            if (this.currentFrame.X < this.startFrame.X && this.currentFrame.Y <= this.startFrame.Y)
            {
                this.currentFrame = this.startFrame;
            }
            // Going past the left edge wraps to the previous row at column sheetSize.X.
            if (this.currentFrame.X < 0)
            {
                this.currentFrame.Y -= 1;
                this.currentFrame.X = this.sheetSize.X;
            }
        }
        #endregion
        #region additional methods
        /// <summary>
        /// Iterates through each animation frame sequentially as long as elapsed time is greater than last iteration.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            // Any frame outside the startFrame..endFrame range restarts at startFrame. Because of
            // this, changing the range and currentFrame together, as Boss does, starts the new
            // animation cleanly.
            if ((this.currentFrame.X < this.startFrame.X && this.currentFrame.Y == this.startFrame.Y) || this.currentFrame.Y < this.startFrame.Y ||
                (this.currentFrame.X > this.endFrame.X && this.currentFrame.Y == this.endFrame.Y) || this.currentFrame.Y > this.endFrame.Y)
                this.currentFrame = this.startFrame;
            // ElapsedGameTime.Milliseconds is only the millisecond part of the TimeSpan (0–999),
            // not its total.
            this.timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            // The frame advances only once the time strictly exceeds millisecondsPerFrame.
            // Leftover time is dropped when the counter resets. For example, with 300 ms per frame
            // and 16 ms ticks, the frame changes after 19 ticks (304 ms). With 0, it advances on
            // every tick that has any elapsed time.
            if (this.timeSinceLastFrame > this.millisecondsPerFrame)
            {
                this.timeSinceLastFrame = 0;
                this.currentFrame.X++;
                if (this.currentFrame.Y < this.endFrame.Y)
                {
                    if (this.currentFrame.X >= this.sheetSize.X)
                    {
                        this.currentFrame.X = 0;
                        this.currentFrame.Y += 1;
                    }
                }
                else if (this.currentFrame.X >= this.endFrame.X)
                {
                    this.currentFrame.X = 0;
                    this.currentFrame.Y += 1;
                    if (this.currentFrame.Y >= this.endFrame.Y)
                        this.currentFrame = this.endFrame;
                }
            }
        }

        /// <summary>
        /// Identical to the Update method, except it counts down and stops at the start frame.
        /// </summary>
        public virtual void UpdateFrameReverse(GameTime gameTime)
        {
            // Works like Update but walks backwards. It does not first snap an out-of-range frame
            // into the range.
            this.timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            if (this.timeSinceLastFrame > this.millisecondsPerFrame)
            {
                this.timeSinceLastFrame = 0;
                this.currentFrame.X--;
                if (this.currentFrame.X < this.startFrame.X && this.currentFrame.Y <= this.startFrame.Y)
                {
                    this.currentFrame = this.startFrame;
                }
                if (this.currentFrame.X < 0)
                {
                    this.currentFrame.Y -= 1;
                    this.currentFrame.X = this.sheetSize.X;
                }
            }
        }

        /// <summary>
        /// Iterates through each animation frame sequentially as long as elapsed time is greater than last iteration, then loops through again after reaching the end.
        /// </summary>
        public virtual void UpdateLoop(GameTime gameTime)
        {
            this.timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            if (this.timeSinceLastFrame > this.millisecondsPerFrame)
            {
                this.timeSinceLastFrame = 0;
                this.currentFrame.X++;
                // When the step moves outside the range, the animation starts again at startFrame,
                // which is what makes it loop.
                if ((this.currentFrame.X < this.startFrame.X && this.currentFrame.Y == this.startFrame.Y) || this.currentFrame.Y < this.startFrame.Y ||
                    (this.currentFrame.X > this.endFrame.X && this.currentFrame.Y == this.endFrame.Y) || this.currentFrame.Y > this.endFrame.Y)
                    this.currentFrame = this.startFrame;
                else if (this.currentFrame.Y < this.endFrame.Y)
                {
                    if (this.currentFrame.X > this.sheetSize.X)
                    {
                        this.currentFrame.X = 0;
                        this.currentFrame.Y += 1;
                    }
                }
                else if (this.currentFrame.X >= this.endFrame.X)
                {
                    this.currentFrame.X = 0;
                    this.currentFrame.Y += 1;
                    if (this.currentFrame.Y >= this.endFrame.Y)
                        this.currentFrame = this.endFrame;
                }
            }
        }

        /// <summary>
        /// Identical to the UpdateLoop method, except it counts down and then starts back over again (it loops).
        /// </summary>
        public virtual void UpdateFrameReverseLoop(GameTime gameTime)
        {
            this.timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            if (this.timeSinceLastFrame > this.millisecondsPerFrame)
            {
                this.timeSinceLastFrame = 0;
                this.currentFrame.X--;
                // Going before startFrame jumps to endFrame, so the reverse animation loops.
                if (this.currentFrame.X < this.startFrame.X && this.currentFrame.Y <= this.startFrame.Y)
                {
                    this.currentFrame = this.endFrame;
                }
                if (this.currentFrame.X < 0)
                {
                    this.currentFrame.Y -= 1;
                    this.currentFrame.X = this.sheetSize.X;
                }
            }
        }
        #endregion
        #region drawing methods
        /// <summary>
        /// This is the main rendering method, if you only need to render one sprite, or have one sprite that requires not layer order and is the only one being rendered (on top of background sprites), then this will work find.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            // The camera maps the world position to the screen; position itself is not changed.
            positionTransform = camera.Transform(position);

            // The source rectangle picks one cell of the sheet. For example, currentFrame (1,0)
            // with a 184x170 frame selects Rectangle(184, 0, 184, 170).
            spriteBatch.Draw(this.textureImage, this.positionTransform,
                new Rectangle(this.currentFrame.X * this.frameSize.X, this.currentFrame.Y * this.frameSize.Y, this.frameSize.X, this.frameSize.Y), 
                this.color, this.rotation, this.origin, this.scale, this.spriteEffect, this.layerDepth);
        }

        /// <summary>
        /// Same as Draw, except origin is added to the destination. Rotating about origin then
        /// leaves the frame's top-left at position when rotation is zero.
        /// </summary>
        public virtual void DrawRotation(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            positionTransform = camera.Transform(position);

            spriteBatch.Draw(this.textureImage, this.positionTransform + this.origin,
                new Rectangle(this.currentFrame.X * this.frameSize.X, this.currentFrame.Y * this.frameSize.Y, this.frameSize.X, this.frameSize.Y),
                this.color, this.rotation, this.origin, this.scale, this.spriteEffect, this.layerDepth);
        }

        /// <summary>
        /// Draws the sprite at its untransformed position without rotation, using the sprite's layer depth.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        { 
            // This overload has no camera transform and no rotation; it draws in raw screen
            // coordinates.
            spriteBatch.Draw(this.textureImage, this.position,
                new Rectangle(this.currentFrame.X * this.frameSize.X, this.currentFrame.Y * this.frameSize.Y, this.frameSize.X, this.frameSize.Y),
                this.color, 0, this.origin, this.scale, this.spriteEffect, this.layerDepth);
        }
        #endregion
        #region collision tasks
        /// <summary>
        /// Clever little bounds check to see if a sprite is outside of the specified area (for destroying sprites).
        /// </summary>
        public bool IsOutOfBounds(Rectangle outOfBoundsRect)
        {
            // A sprite counts as out of bounds only once it is fully past the left or top edge (a
            // whole frame width or height beyond). On the right and bottom, passing the area's
            // edge is enough.
            if (this.position.X < outOfBoundsRect.Left - this.frameSize.X || 
                this.position.X > outOfBoundsRect.Right || 
                this.position.Y < outOfBoundsRect.Top - this.frameSize.Y || 
                this.position.Y > outOfBoundsRect.Bottom)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region texture intersection

        /// <summary>
        /// The whole sheet's pixels, filled once in the constructor and indexed as x + y *
        /// textureImage.Width.
        /// </summary>
        public Color[] textureData;

        /// <summary>
        /// Determines whether or not the textures actually overlap (are touching).
        /// </summary>
        /// <returns>
        /// Return true if touching, otherwise return false.
        /// </returns>
        public bool IntersectPixels(Sprite spriteIntersecting)
        {
            // intersection bounds
            int top = Math.Max(this.collisionRect.Top, spriteIntersecting.collisionRect.Top);
            // These bounds are the overlap of the two collision rectangles. If the rectangles do
            // not overlap, top >= bottom or left >= right, the loops never run, and the result is
            // false.
            int bottom = Math.Min(this.collisionRect.Bottom, spriteIntersecting.collisionRect.Bottom);
            int left = Math.Max(this.collisionRect.Left, spriteIntersecting.collisionRect.Left);
            int right = Math.Min(this.collisionRect.Right, spriteIntersecting.collisionRect.Right);

            // x,y coordinates
            int curX, curY;

            for (int y = top; y < bottom; ++y)
            {
                for (int x = left; x < right; ++x)
                {
                    // This is the pixel's offset inside this sprite's current frame, in sheet-row
                    // units.
                    curX = (x - this.collisionRect.Left + (y - this.collisionRect.Top) * this.textureImage.Width);

                    // Add the frame's origin within the sheet. For example, with frame (1,0), a
                    // frame width of 184, a texture width of 368, and local pixel (5,2), the index
                    // is 5 + 2*368 + 184 = 925.
                    Color colorA = textureData[curX + this.currentFrame.X * this.frameSize.X + this.currentFrame.Y * this.frameSize.Y * this.textureImage.Width];

                    curX = (x - spriteIntersecting.collisionRect.Left + (y - spriteIntersecting.collisionRect.Top) * spriteIntersecting.textureImage.Width);

                    Color colorB = spriteIntersecting.textureData[curX + spriteIntersecting.currentFrame.X * spriteIntersecting.frameSize.X + spriteIntersecting.currentFrame.Y * spriteIntersecting.frameSize.Y * spriteIntersecting.textureImage.Width];

                    // A pixel counts as solid when its alpha is non-zero. The first pair of solid
                    // pixels ends the search.
                    if (colorA.A != 0 && colorB.A != 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when any non-transparent pixel of this sprite's current frame lies inside rect.
        /// Only this sprite's alpha is tested.
        /// </summary>
        public bool IntersectPixelRect(Rectangle rect)
        {
            // intersection bounds
            int top = Math.Max(this.collisionRect.Top, rect.Top);
            // These bounds are the overlap of collisionRect and rect. If there is no overlap, the
            // result is false.
            int bottom = Math.Min(this.collisionRect.Bottom, rect.Bottom);
            int left = Math.Max(this.collisionRect.Left, rect.Left);
            int right = Math.Min(this.collisionRect.Right, rect.Right);

            // x,y coordinates
            int currX;

            for (int y = top; y < bottom; ++y)
            {
                for (int x = left; x < right; ++x)
                {
                    currX = (x - this.collisionRect.Left + (y - this.collisionRect.Top) * this.textureImage.Width);

                    // The index is built the same way as in IntersectPixels: local offset plus the
                    // current frame's origin in the sheet.
                    Color color = textureData[currX + this.currentFrame.X * this.frameSize.X + this.currentFrame.Y * this.frameSize.Y * this.textureImage.Width];

                    if (color.A != 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        #region frame collision checks

        /// <summary>
        /// Use this if a frame contains any blank space on its outer left X angle (i.e. the texture itself will not touch the X axis gameworld boundaries until the base sprite frame was translated)
        /// </summary>
        public int frameColAdjX = 0;

        /// <summary>
        /// Use this if a frame contains any blank space on its outer top Y angle (i.e. the texture itself will not touch the Y axis gameworld boundaries until the base sprite frame was translated)
        /// </summary>
        public int frameColAdjY = 0;
        #endregion
    }
}
