/*
 * A text menu entry drawn centred on its position. The constructor measures the string to place
 * the origin at its middle, and SetOriginRightCenter moves the origin to the middle of the right
 * edge. Update chooses colour and scale: gray or unselected entries snap back to scale 0.5, while
 * a selected entry grows toward 1. Draw renders the string with the current origin, colour, scale
 * and the given layer depth.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Kolossus_Roar.Menu
{
    class MenuItem
    {
        private int positionX;
        private int positionY;
        private Vector2 position;
        private Vector2 origin;
        private SpriteFont font;
        private float fontSize;
        private float fontSizeInc = 0.05f; 
        private float fontSizeDeselected = 0.5f;
        private bool highlighted;
        private Color fontColorUnselected;
        private Color fontColorSelected;
        private int timeSinceLastFrame = 0;
        private int millisecondsPerFrame = 30;
        public bool selected;
        private string stringUsed;
        private Color fontColor;
        /// <summary>
        /// Takes priority over selected: a grayed entry is drawn gray at 0.5 even while selected.
        /// </summary>
        public bool isGray = false;
        public MenuItem(int positionX, int positionY, SpriteFont font, float fontSize, bool highlighted, Color fontColorUnselected, Color fontColorSelected, bool selected, string stringUsed)
        {
            this.positionX = positionX;
            this.positionY = positionY;
            this.font = font;
            this.fontSize = fontSize;
            this.highlighted = highlighted;
            this.fontColorUnselected = fontColorUnselected;
            this.fontColorSelected = fontColorSelected;
            this.selected = selected;
            this.stringUsed = stringUsed;

            position = new Vector2(positionX, positionY);
            // The origin is measured at scale 1. DrawString scales around the origin, so the text
            // stays centred on its position as it grows.
            origin = new Vector2(font.MeasureString(stringUsed).X / 2, font.MeasureString(stringUsed).Y / 2);
            if(selected)
                fontColor = fontColorSelected;
            else
                fontColor = fontColorUnselected;
        }
        public void SetOriginRightCenter()
        {
            origin = new Vector2(font.MeasureString(stringUsed).X, font.MeasureString(stringUsed).Y / 2);
        }
        /// <summary>
        /// The fontSize passed to the constructor is used until the first Update replaces it.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            if (!isGray)
            {
                if (selected)
                {
                    highlighted = true;
                    fontColor = fontColorSelected;
                    GrowSelectedMenuItem(gameTime);
                }
                else
                {
                    fontSize = fontSizeDeselected;
                    highlighted = false;
                    fontColor = fontColorUnselected;
                }
            }
            else
            {
                fontSize = fontSizeDeselected;
                highlighted = false;
                fontColor = Color.Gray;
            }
        }
        private void GrowSelectedMenuItem(GameTime gameTime)
        {
            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            // A step needs strictly more than 30 ms. At roughly 16 ms per update, that is one 0.05
            // step every second update, or about ten steps (around 320 ms) to grow from 0.5 to 1.
            // The timer is not cleared when the entry is deselected, so a reselected entry may
            // take its first step at once.
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                // The step taken while below 1 can carry the size past 1 by less than 0.05. The
                // next step sets it to exactly 1.
                if (fontSize < 1)
                    fontSize += fontSizeInc;
                else
                    fontSize = 1;
                timeSinceLastFrame = 0;
            }
        }
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, float inpLayerDepth)
        {
            spriteBatch.DrawString(font, stringUsed, position, fontColor, 0, origin, fontSize, SpriteEffects.None, inpLayerDepth);
        }
    }
}
