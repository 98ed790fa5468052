/*
 * Scrolls an endless background by cycling a fixed ring of tiles in one of four directions. The
 * constructor lays the tiles end to end from the screen edge in the scroll direction. Each Update
 * checks whether the active tile has fully left the camera view behind the scroll. If so, it jumps
 * that tile past the last one and makes the next tile active. Draw and the rectangle properties
 * use only the active tile and its successor, so an empty array makes them index out of range.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Kolossus_Roar.Camera;

namespace Kolossus_Roar.ObjectGeneration
{ // SCROLLING BACKGROUND CLASS
    class ScrollingBackground
    {
        /// <summary>
        /// The caller's array is stored, not copied, and the position of each Background in it is
        /// changed here.
        /// </summary>
        private Background[] backgrounds;
        private enum ScrollState
        {
            HorRight,
            HorLeft,
            VerUp,
            VerDown
        }
        private ScrollState currentScrollState;

        

        /// <summary>
        /// Ring index of the tile farthest behind in the scroll. It advances by one, wrapping from
        /// the last tile to 0, each time that tile is recycled.
        /// </summary>
        public int activeBackground;
        private int nextBackground;

        public ScrollingBackground(Background[] backgroundsArr, bool isVertical, bool isDownOrLeft)
        {
            backgrounds = backgroundsArr;
            activeBackground = 0;

            // The four flag combinations map one-to-one onto the scroll directions.
            if (isVertical && isDownOrLeft) currentScrollState = ScrollState.VerDown;
            else if (isVertical && !isDownOrLeft) currentScrollState = ScrollState.VerUp;
            else if (!isVertical && isDownOrLeft) currentScrollState = ScrollState.HorLeft;
            else if (!isVertical && !isDownOrLeft) currentScrollState = ScrollState.HorRight;

            switch (currentScrollState)
            {
                case ScrollState.VerDown:
                    // Stacks tiles downward from the top: tile i at y = height × i, so 720-high
                    // tiles sit at 0, 720 and 1440. Each tile's own size sets its offset, so tiles
                    // meet edge to edge only if all are the same size.
                    for (int i = 0; i < backgrounds.Length; i++)
                    {
                        backgrounds[i].position = new Vector2(0, backgrounds[i].textureImageRect.Height * i);
                    }
                    break;
                case ScrollState.VerUp:
                    for (int i = 0; i < backgrounds.Length; i++)
                    {
                        // Stacks tiles upward from the bottom of the 720-high viewport: 720-high
                        // tiles sit at y = 0, -720 and -1440.
                        backgrounds[i].position = new Vector2(0, Global_Variables.GENERAL.BOUNDING_VIEWPORT.Height - (backgrounds[i].textureImageRect.Height * (i + 1)));
                    }
                    break;
                case ScrollState.HorLeft:
                    for (int i = 0; i < backgrounds.Length; i++)
                    {
                        // Lays tiles leftward from the right edge of the 1280-wide viewport:
                        // 1280-wide tiles sit at x = 0, -1280 and -2560.
                        backgrounds[i].position = new Vector2(Global_Variables.GENERAL.BOUNDING_VIEWPORT.Width - (backgrounds[i].textureImageRect.Width * (i + 1)), 0);
                    }
                    break;
                case ScrollState.HorRight:
                    for (int i = 0; i < backgrounds.Length; i++)
                    {
                        // Lays tiles rightward from x = 0: 1280-wide tiles sit at 0, 1280 and
                        // 2560.
                        backgrounds[i].position = new Vector2(backgrounds[i].textureImageRect.Width * i, 0);
                    }
                    break;

            }
        }
        /// <summary>
        /// Recycles at most one tile per call and returns true when it did. A camera that moves
        /// more than one tile in a frame needs further calls to catch up.
        /// </summary>
        public bool Update(Camera2D camera)
        {
            switch (currentScrollState)
            {
                case ScrollState.VerDown:
                    // Fires when the tile's bottom edge is above the camera's top. With three
                    // 720-high tiles at 0, 720 and 1440, camera Y 721 moves tile 0 to 0 + 3 × 720
                    // = 2160 and makes tile 1 active.
                    if (backgrounds[activeBackground].position.Y + backgrounds[activeBackground].textureImageRect.Height < camera._position.Y)
                    {
                        backgrounds[activeBackground].position.Y += (backgrounds.Length * backgrounds[activeBackground].textureImageRect.Height); 
                        if (activeBackground == backgrounds.Length - 1) activeBackground = 0;
                        else activeBackground++;
                        
                        return true;
                    }
                    break;
                case ScrollState.VerUp:
                    // Fires when the tile's top edge is below the camera's bottom edge; the tile
                    // then moves up by tile count × height, above the highest tile.
                    if (backgrounds[activeBackground].position.Y > camera._position.Y + camera._viewportHeight)
                    {
                        backgrounds[activeBackground].position.Y += (backgrounds.Length * -backgrounds[activeBackground].textureImageRect.Height);
                        

                        if (activeBackground == backgrounds.Length - 1) activeBackground = 0;
                        else activeBackground++;

                        return true;
                    }
                    break;
                case ScrollState.HorLeft:
                    // Fires when the tile's left edge is past the camera's right edge; the tile
                    // then moves left by tile count × width.
                    if (backgrounds[activeBackground].position.X > camera._position.X + camera._viewportWidth)
                    {
                        backgrounds[activeBackground].position.X +=  (backgrounds.Length * -backgrounds[activeBackground].textureImageRect.Width);

                        if (activeBackground == backgrounds.Length - 1) activeBackground = 0;
                        else activeBackground++;

                        return true;
                    }
                    break;
                case ScrollState.HorRight:
                    // Fires when the tile's right edge is left of the camera. With three 1280-wide
                    // tiles at 0, 1280 and 2560, camera X 1281 moves tile 0 to 3840 and makes tile
                    // 1 active.
                    if (backgrounds[activeBackground].position.X + backgrounds[activeBackground].textureImageRect.Width < camera._position.X)
                    {
                        backgrounds[activeBackground].position.X += (backgrounds.Length * backgrounds[activeBackground].textureImageRect.Width);

                        if (activeBackground == backgrounds.Length - 1) activeBackground = 0;
                        else activeBackground++;

                        return true;
                    }
                    break;

            }

            return false;
        }
        /// <summary>
        /// Draws only the active tile and the one after it in the ring, so the view must never
        /// span more than two tiles at once.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            backgrounds[activeBackground].Draw(gameTime, spriteBatch, camera);

            // The successor wraps to tile 0 after the last index, matching the order Update
            // recycles in.
            if (activeBackground == backgrounds.Length - 1) backgrounds[0].Draw(gameTime, spriteBatch, camera);
            else backgrounds[activeBackground + 1].Draw(gameTime, spriteBatch, camera);
        }

        /// <summary>
        /// Bounds of the active tile, with its float position truncated to int and its size taken
        /// from textureImageRect.
        /// </summary>
        public Rectangle ActiveBackgroundRect
        {
            get { return new Rectangle((int)backgrounds[activeBackground].position.X, (int)backgrounds[activeBackground].position.Y, backgrounds[activeBackground].textureImageRect.Width, backgrounds[activeBackground].textureImageRect.Height); }
        }
        public Rectangle NextBackgroundRect
        {
            get 
            {
                // Wraps to tile 0 when the active tile is the last, the same successor that Draw
                // uses.
                if (activeBackground == backgrounds.Length - 1)
                {
                    return new Rectangle((int)backgrounds[0].position.X, (int)backgrounds[0].position.Y,
                                backgrounds[0].textureImageRect.Width, backgrounds[0].textureImageRect.Height);
                }
                else return new Rectangle((int)backgrounds[activeBackground + 1].position.X, (int)backgrounds[activeBackground + 1].position.Y,
                            backgrounds[activeBackground + 1].textureImageRect.Width, backgrounds[activeBackground + 1].textureImageRect.Height);
            }
        }

    }
}
