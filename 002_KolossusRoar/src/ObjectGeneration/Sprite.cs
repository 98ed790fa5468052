#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Kolossus_Roar.Global_Variables;
using Kolossus_Roar.Camera;
#endregion

namespace Kolossus_Roar.ObjectGeneration
{
    /// <summary>
    /// A frame-based sprite whose frame is chosen by currentFrame, a column and row in a sheet of
    /// frameSize cells. Several methods take startFrame and endFrame as an inclusive range walked
    /// row by row.
    /// </summary>
    class Sprite
    {
        /// <summary>
        /// positon
        /// </summary>
        public Vector2 position = Vector2.Zero;

        /// <summary>
        /// currentFrame for sprite sheet
        /// </summary>
        public Point currentFrame = Point.Zero;

        /// <summary>
        /// start/end frame of sprite sheet
        /// </summary>
        public Point startFrame = Point.Zero;
        public Point endFrame = Point.Zero;

        /// <summary>
        /// dimensions of sprite sheet (zero-based)
        /// </summary>
        public Point sheetSize = Point.Zero;

        /// <summary>
        /// the texture
        /// </summary>
        public Texture2D textureImage;

        /// <summary>
        /// how long to hold each sprite
        /// </summary>
        public int millisecondsPerFrame = 0;
        /// <summary>
        /// Reset to zero each time a frame advances, so leftover time beyond millisecondsPerFrame
        /// is dropped rather than carried over.
        /// </summary>
        private int timeSinceLastFrame = 0;
        /// <summary>
        /// the dimensions for a sprite's frame
        /// </summary>
        public Point frameSize;

        /// <summary>
        /// SpriteEffects, flip horizontal or vertical
        /// </summary>
        public SpriteEffects spriteEffect = SpriteEffects.None;

        /// <summary>
        /// rotation of the sprite
        /// </summary>
        public float rotation = 0f;

        /// <summary>
        /// change the point at which the object rotates around
        /// </summary>
        public Vector2 origin = Vector2.Zero;

        /// <summary>
        /// speed of object
        /// </summary>
        public Vector2 speed = Vector2.Zero;

        /// <summary>
        /// collision rect for frames
        /// </summary>
        public int frameColAdjX = 0;
        /// <summary>
        /// Added to frameSize when building collisionRect, so negative values shrink the box and
        /// positive ones grow it.
        /// </summary>
        public int frameColAdjY = 0;


        /// <summary>
        /// pixel data of the texture, used for pixel collision
        /// </summary>
        public Color[] textureData;

        /// <summary>
        /// this is used for collision management
        /// </summary>
        public virtual Rectangle collisionRect
        {
            get
            {
                // Position is truncated to int, so a sprite at 10.9 gets a box starting at 10.
                return new Rectangle((int)position.X, (int)position.Y, this.frameSize.X + this.frameColAdjX, this.frameSize.Y + this.frameColAdjY);
            }
        }

        /// <summary>
        /// whether the sprite is alive
        /// </summary>
        public bool alive = false;

        /// <summary>
        /// Seconds elapsed in the last update, set by each Update variant for use by derived
        /// classes.
        /// </summary>
        protected float delta;

        /// <summary>
        /// used for effects the sprite
        /// </summary>
        public Color color = Color.White;

        // effects
        private Vector2 positionTransform;

        //
        // Constructor
        //
        public Sprite(Texture2D textureImage)
        {
            this.textureImage = textureImage;
            // frameSize starts as the whole texture, so a sheet needs frameSize set afterwards or
            // every frame is the full image.
            frameSize.X = textureImage.Width;
            frameSize.Y = textureImage.Height;
            // The full texture's pixels are copied once here, and the pixel collision methods read
            // them back from this array.
            textureData = new Color[textureImage.Width * textureImage.Height];
            textureImage.GetData(textureData);
        }

        /// <summary>
        /// moves the sprite onto the next frame
        /// </summary>
        public virtual void NextFrame()
        {
            // At endFrame the column is not advanced, so repeated calls stay on endFrame.
            if ((currentFrame.X != endFrame.X) || (currentFrame.Y != endFrame.Y))
            {
                currentFrame.X++;
            }
            if (currentFrame.Y < endFrame.Y)
            {
                // Before the last row, a wrap happens only once the column passes the sheet width,
                // with sheetSize.X taken as the column count here.
                if (currentFrame.X >= sheetSize.X)
                {
                    currentFrame.X = 0;
                    currentFrame.Y++;
                }
            }
            else
            {
                // On the last row the wrap triggers at endFrame.X, and the row step is then
                // clamped back to endFrame.
                if (currentFrame.X >= endFrame.X)
                {
                    currentFrame.X = 0;
                    currentFrame.Y++;

                    if (currentFrame.Y >= endFrame.Y)
                        currentFrame = endFrame;
                }
            }
        }

        /// <summary>
        /// moves the sprite onto the previous frame
        /// </summary>
        public virtual void PreviousFrame()
        {
            //
            // Handle going from the end of a row to the next row in the 
            // sprite sheet for reverse order
            //
            if ((currentFrame.X != startFrame.X) || (currentFrame.Y != startFrame.Y))
            {
                currentFrame.X--;
            }
            // Stepping back past startFrame on or above its row clamps to startFrame, so the
            // reverse walk stops there.
            if ((currentFrame.X < startFrame.X) && (currentFrame.Y <= startFrame.Y))
            {

                currentFrame = startFrame;
            }
            if (currentFrame.X < 0)
            {
                currentFrame.Y--;
                // Wrapping back lands on column sheetSize.X, which matches the zero-based last
                // column described on sheetSize.
                currentFrame.X = sheetSize.X;
            }
        }

        /// <summary>
        /// Advances the sprite animation world
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Any frame outside the start to end range snaps to startFrame first, so changing the
            // range mid-animation restarts it.
            if (((currentFrame.X < startFrame.X) &&
                            (currentFrame.Y == startFrame.Y)) ||
                            (currentFrame.Y < startFrame.Y) ||
                            ((currentFrame.X > endFrame.X) &&
                            (currentFrame.Y == endFrame.Y)) ||
                            (currentFrame.Y > endFrame.Y))
                currentFrame = startFrame;

            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            // The test is strictly greater, so with millisecondsPerFrame 100 a frame advances on
            // the update that pushes the total past 100.
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                timeSinceLastFrame = 0;
                ++currentFrame.X;
                if (currentFrame.Y < endFrame.Y)
                {
                    if (currentFrame.X >= sheetSize.X)
                    {
                        currentFrame.X = 0;
                        ++currentFrame.Y;
                    }
                }
                else
                {
                    if (currentFrame.X >= endFrame.X)
                    {
                        currentFrame.X = 0;
                        ++currentFrame.Y;
                        
                        if (currentFrame.Y >= endFrame.Y)
                            currentFrame = endFrame;
                    }
                }
            }
        }

        /// <summary>
        /// Advances the sprite animation world
        /// </summary>
        public virtual void UpdateFrameReverse(GameTime gameTime)
        {
            delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                timeSinceLastFrame = 0;
                //
                // Handle going from the start of a row to the previous row in the 
                // sprite sheet for reverse order
                //
                --currentFrame.X;
                // Reaching before startFrame holds at startFrame, which makes this reverse play
                // stop instead of loop.
                if (
                    (currentFrame.X < startFrame.X) &&
                    (currentFrame.Y <= startFrame.Y)
                )
                {
                    
                    currentFrame = startFrame;
                }
                if (currentFrame.X < 0)
                {
                    --currentFrame.Y;
                    currentFrame.X = sheetSize.X;
                }

            }
        }

        /// <summary>
        /// Advances the sprite animation world, once reaching endFrame sets back to startFrame
        /// </summary>
        public virtual void UpdateLoop(GameTime gameTime)
        {
            delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;

            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                timeSinceLastFrame = 0;
                //
                // Handle going from the end of a row to the next row in the 
                // sprite sheet
                //
                ++currentFrame.X;
                // The frame is advanced first and then range-checked, so stepping past endFrame
                // restarts at startFrame. That gives the loop.
                if (
                    ((currentFrame.X < startFrame.X) &&
                    (currentFrame.Y == startFrame.Y)) ||
                    (currentFrame.Y < startFrame.Y) ||
                    ((currentFrame.X > endFrame.X) &&
                    (currentFrame.Y == endFrame.Y)) ||
                    (currentFrame.Y > endFrame.Y)
                   )
                    currentFrame = startFrame;
                else
                {

                    if (currentFrame.Y < endFrame.Y)
                    {
                        // Here a column of sheetSize.X is still used before wrapping, unlike
                        // Update, which wraps at that value.
                        if (currentFrame.X > sheetSize.X)
                        {
                            currentFrame.X = 0;
                            ++currentFrame.Y;
                        }
                    }
                    else
                    {
                        if (currentFrame.X >= endFrame.X)
                        {
                            currentFrame.X = 0;
                            ++currentFrame.Y;

                            if (currentFrame.Y >= endFrame.Y)
                                currentFrame = endFrame;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances the sprite animation world, once reaching startFrame sets back to endFrame
        /// </summary>
        public virtual void UpdateFrameReverseLoop(GameTime gameTime)
        {
            delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                timeSinceLastFrame = 0;
                //
                // Handle going from the start of a row to the previous row in the 
                // sprite sheet for reverse order
                //
                --currentFrame.X;
                if (
                    (currentFrame.X < startFrame.X) &&
                    (currentFrame.Y <= startFrame.Y)
                )
                {

                    // Passing before startFrame jumps to endFrame, so reverse play loops.
                    currentFrame = endFrame;
                }
                if (currentFrame.X < 0)
                {
                    --currentFrame.Y;
                    currentFrame.X = sheetSize.X;
                }


            }
        }

        /// <summary>
        /// Draws the current frame at the camera-transformed position
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            //
            // Prepare the sprite drawing
            //
            positionTransform = camera.Transform(position);
            // The source rectangle is column times frame width and row times frame height, so
            // frame (2,1) with 64x64 cells reads from (128,64).
            spriteBatch.Draw(textureImage, positionTransform, new Rectangle(currentFrame.X * frameSize.X, currentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y), color, rotation, Vector2.Zero, 1f, spriteEffect, 0f);
        }

        public virtual void DrawRotation(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
                positionTransform = camera.Transform(position);
                // The draw position is offset by origin because origin also becomes the rotation
                // pivot, which keeps the unrotated sprite where Draw would place it.
                spriteBatch.Draw(textureImage, positionTransform + origin, new Rectangle(currentFrame.X * frameSize.X, currentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y), color, rotation, origin, 1f, spriteEffect, 0f);
        }

        /// <summary>
        /// Draws a single frame of an animation sheet at position
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draws in screen space with no camera or rotation, for overlay or UI use.
            spriteBatch.Draw(textureImage, position, new Rectangle(currentFrame.X * frameSize.X, currentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y), color, 0f, Vector2.Zero, 1f, spriteEffect, 0f);
        }

        /// <summary>
        /// Checks to see if a sprite has reached off the screen
        /// </summary>
        /// <param name="outOfBoundsRect">rectangle of the viewport from playerCameraMain</param>
        /// <returns>returns a bool</returns>
        public bool IsOutOfBounds(Rectangle outOfBoundsRect)
        {
            // This uses the global viewport and not the outOfBoundsRect argument. A sprite counts
            // as visible until it is fully past the left or top edge by one frame size, or beyond
            // the right or bottom edge.
            if ((position.X >= -frameSize.X) && (position.X <= GENERAL.BOUNDING_VIEWPORT.Width) && (position.Y >= -frameSize.Y) && (position.Y <= GENERAL.BOUNDING_VIEWPORT.Height))
                return false;
            else return true;

        }

        /// <summary>
        /// This checks for collisions with pixel fidelity. Useful when non-rect objects collide for more precise collision detection. Some wasted cycles for rects vs rects
        /// </summary>
        /// <param name="spriteIntersecting">this is the second object to be tested against</param>
        /// <returns>bool because this does def collision detect stuff</returns>
        public bool IntersectPixels(Sprite spriteIntersecting)
        {
            // The overlap of the two collision boxes. If they do not touch, top is at least bottom
            // or left is at least right, the loops never run, and the result is false.
            int top = Math.Max(this.collisionRect.Top, spriteIntersecting.collisionRect.Top);
            int bottom = Math.Min(this.collisionRect.Bottom, spriteIntersecting.collisionRect.Bottom);
            int left = Math.Max(this.collisionRect.Left, spriteIntersecting.collisionRect.Left);
            int right = Math.Min(this.collisionRect.Right, spriteIntersecting.collisionRect.Right);

            int colorTexRect1, colorTexRect2;

            Color colorNPC;
            Color colorCollidable;

            // Loop through the pixels of the area
            for (int y = top; y < bottom; ++y)
            {
                for (int x = left; x < right; ++x)
                {
                    colorTexRect1 = (x - this.collisionRect.Left) + (y - this.collisionRect.Top) * this.textureImage.Width;
                    // Maps a world pixel to the texture data. The offset within the box is indexed
                    // by full texture width, then the frame's origin is added as (column + row *
                    // (sheetSize.X + 1)) * frameSize.X.
                    colorNPC = this.textureData[colorTexRect1 + (this.currentFrame.X + this.currentFrame.Y * (this.sheetSize.X + 1)) * this.frameSize.X];

                    colorTexRect2 = (x - spriteIntersecting.collisionRect.Left) + (y - spriteIntersecting.collisionRect.Top) * spriteIntersecting.textureImage.Width;
                    colorCollidable = spriteIntersecting.textureData[colorTexRect2 + (spriteIntersecting.currentFrame.X + spriteIntersecting.currentFrame.Y * (spriteIntersecting.sheetSize.X + 1)) * spriteIntersecting.frameSize.X];


                    // A hit needs both pixels to be non-transparent, and any alpha above zero
                    // counts.
                    if (colorNPC.A != 0 && colorCollidable.A != 0)
                    {
                        // if colliding return immediately
                        return true;
                    }
                }
            }

            // no collisioning here boss
            return false;
        }

        /// <summary>
        /// checks for collisions with pixel fidelity against a rectangle
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public bool IntersectPixelRect(Rectangle rect)
        {
            // Same overlap approach as IntersectPixels, but the rectangle counts as solid
            // everywhere, so only this sprite's alpha is tested.
            int top = Math.Max(this.collisionRect.Top, rect.Top);
            int bottom = Math.Min(this.collisionRect.Bottom, rect.Bottom);
            int left = Math.Max(this.collisionRect.Left, rect.Left);
            int right = Math.Min(this.collisionRect.Right, rect.Right);

            int colorTexRect1;

            Color colorNPC;

            // Loop through the pixels of the area
            for (int y = top; y < bottom; ++y)
            {
                for (int x = left; x < right; ++x)
                {
                    colorTexRect1 = (x - this.collisionRect.Left) + (y - this.collisionRect.Top) * this.textureImage.Width;
                    colorNPC = this.textureData[colorTexRect1 + (this.currentFrame.X + this.currentFrame.Y * (this.sheetSize.X + 1)) * this.frameSize.X];



                    if (colorNPC.A != 0)
                    {
                        // if colliding return immediately
                        return true;
                    }
                }
            }

            // no collisioning here boss
            return false;
        }
    }
}
