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
    /// Cycles a ring of same-size background tiles in one direction, moving each tile to the back
    /// of the chain once the camera has passed it.
    /// </summary>
    class ScrollingBackground
    {
        #region Scrolling Backgrounds
        /// <summary>
        /// array to hold backgrounds
        /// </summary>
        private Background[] backgrounds;
        /// <summary>
        /// currently active background
        /// </summary>
        public int activeBackground;
        /// <summary>
        /// next background to be displayed
        /// </summary>
        private int nextBackground;

        /// <summary>
        /// Enum for the type of scrolling state we need to determine
        /// </summary>
        private enum ScrollState { HorRight, HorLeft, VerUp, VerDown }
        /// <summary>
        /// Fixed at construction, since the direction cannot change afterwards.
        /// </summary>
        private ScrollState currentScrollState;

        /// <summary>
        /// Constructor, sets the starting positions of scrolling backgrounds first
        /// </summary>
        public ScrollingBackground(Background[] backgroundsArr, bool isVertical, bool isDownOrLeft)
        {
            backgrounds = backgroundsArr;
            activeBackground = 0;

            //
            // Get the state we need to operate in
            //
            if (isVertical && isDownOrLeft)
            {
                currentScrollState = ScrollState.VerDown;
            }
            else if (isVertical && !isDownOrLeft)
            {
                currentScrollState = ScrollState.VerUp;
            }
            else if (!isVertical && isDownOrLeft)
            {
                currentScrollState = ScrollState.HorLeft;
            }
            else if (!isVertical && !isDownOrLeft)
            {
                currentScrollState = ScrollState.HorRight;
            }


            //
            // Set the starting Y Position for the array of bg images based off of current scroll state
            //
                switch (currentScrollState)
                {
                    // Tiles are stacked downward from zero, so tile i starts at height * i.
                    case ScrollState.VerDown:
                        for (int i = 0; i < backgrounds.Length; ++i)
                        {
                            backgrounds[i].position = new Vector2(0, backgrounds[i].textureImageRect.Height * i);
                        }
                        break;
                    case ScrollState.VerUp:
                        for (int i = 0; i < backgrounds.Length; ++i)
                        {
                            // Tiles are stacked upward, so the first one's bottom sits on the
                            // viewport's bottom edge. With 720-high tiles, tile 1 starts at -720.
                            backgrounds[i].position = new Vector2(0, (GENERAL.BOUNDING_VIEWPORT.Height - (backgrounds[i].textureImageRect.Height * (i + 1))));
                        }
                        break;
                    case ScrollState.HorLeft:
                        for (int i = 0; i < backgrounds.Length; ++i)
                        {
                            // Tiles are laid leftward, so the first one's right edge meets the
                            // viewport's right edge.
                            backgrounds[i].position = new Vector2((GENERAL.BOUNDING_VIEWPORT.Width - (backgrounds[i].textureImageRect.Width * (i + 1))), 0);
                        }
                        break;
                    case ScrollState.HorRight:
                        for (int i = 0; i < backgrounds.Length; ++i)
                        {
                            backgrounds[i].position = new Vector2(backgrounds[i].textureImageRect.Width * i, 0);
                        }
                        break;
                }
        }

        /// <summary>
        /// method for advancing the scrolling, easy peasy with enums
        /// </summary>
        /// <param name="camera">overhead camera, position of camera</param>
        public bool Update(Camera2D camera)
        {
                //
                // determine the type of scrolliing we're doing, and within that read where we are
                //
                switch (currentScrollState)
                {
                    case ScrollState.VerDown:
                        // The tile is recycled once its far edge is fully behind the camera, then
                        // jumps ahead by the whole ring's length (count * height).
                        if ((backgrounds[activeBackground].position.Y + backgrounds[activeBackground].textureImageRect.Height) < camera._position.Y)
                        {
                            backgrounds[activeBackground].position.Y = backgrounds[activeBackground].position.Y + (backgrounds.Length * backgrounds[activeBackground].textureImageRect.Height);
                            // activeBackground wraps to zero after the last tile, so the index
                            // always stays within the array.
                            if (activeBackground == backgrounds.Length - 1)
                                activeBackground = 0;
                            else
                                ++activeBackground;
                            // Returns true only on the update where a tile moved, so callers can
                            // respond to each recycle.
                            return true;
                        }
                        break;
                   case ScrollState.VerUp:
                        // For upward scrolling, the tile has passed once its top is below the
                        // camera's bottom edge.
                        if (backgrounds[activeBackground].position.Y > (camera._position.Y + camera._viewportHeight))
                        {
                            backgrounds[activeBackground].position.Y = backgrounds[activeBackground].position.Y + (backgrounds.Length * -backgrounds[activeBackground].textureImageRect.Height);
                            if (activeBackground == backgrounds.Length - 1)
                                activeBackground = 0;
                            else
                                ++activeBackground;
                            return true;
                        }
                        break;
                   case ScrollState.HorLeft:
                        // For leftward scrolling, the tile has passed once its left edge is beyond
                        // the camera's right edge.
                        if (backgrounds[activeBackground].position.X > (camera._position.X + camera._viewportWidth))
                        {
                            backgrounds[activeBackground].position.X = backgrounds[activeBackground].position.X + (backgrounds.Length * -backgrounds[activeBackground].textureImageRect.Width);
                            if (activeBackground == backgrounds.Length - 1)
                                activeBackground = 0;
                            else
                                ++activeBackground;
                            return true;
                        }
                        break;
                   case ScrollState.HorRight:
                        if ((backgrounds[activeBackground].position.X + backgrounds[activeBackground].textureImageRect.Width) < camera._position.X)
                        {
                            backgrounds[activeBackground].position.X = backgrounds[activeBackground].position.X + (backgrounds.Length * backgrounds[activeBackground].textureImageRect.Width);
                            if (activeBackground == backgrounds.Length - 1)
                                activeBackground = 0;
                            else
                                ++activeBackground;
                            return true;
                        }
                        break;
                }
            return false;
        }

        /// <summary>
        /// draws active and previous backgrounds
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            // The tile before the active one is drawn as well, so the seam between two tiles is
            // covered while both are on screen.
            backgrounds[activeBackground].Draw(gameTime, spriteBatch, camera);
            if (activeBackground == 0)
                backgrounds[backgrounds.Length - 1].Draw(gameTime, spriteBatch, camera);
            else
                backgrounds[activeBackground - 1].Draw(gameTime, spriteBatch, camera);
        }

        #region scrolling backgrounds collision rect properties
        /// <summary>
        /// rectangle of current active ScrollingBackground
        /// </summary>
        public Rectangle ActiveBackgroundRect
        {
            get
            {
                return new Rectangle((int)backgrounds[activeBackground].position.X, (int)backgrounds[activeBackground].position.Y, backgrounds[activeBackground].textureImageRect.Width, backgrounds[activeBackground].textureImageRect.Height);
            }
        }

        /// <summary>
        /// rectangle of next ScrollingBackground
        /// </summary>
        public Rectangle NextBackgroundRect
        {
            get
            {
                // Wraps to the first tile after the last one, following the same ring order as
                // Update.
                if (activeBackground == (backgrounds.Length - 1))
                {
                    return new Rectangle((int)backgrounds[0].position.X, (int)backgrounds[0].position.Y, backgrounds[0].textureImageRect.Width, backgrounds[0].textureImageRect.Height);
                }
                else
                {
                    return new Rectangle((int)backgrounds[activeBackground + 1].position.X, (int)backgrounds[activeBackground + 1].position.Y, backgrounds[activeBackground + 1].textureImageRect.Width, backgrounds[activeBackground + 1].textureImageRect.Height);
                }
            }
        }
        #endregion
        #endregion
    }
}
