using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kolossus_Roar.Menu
{
    class MenuItem
    {
        int positionX, positionY;
        Vector2 position;
        Vector2 origin;

        string stringUsed;
        SpriteFont font;
        /// <summary>
        /// fontOriginalSize is the resting scale; a selected item grows toward twice that value.
        /// </summary>
        float fontOriginalSize;
        float fontDesignatedSize;
        float fontSize;
        Color fontColor;

        bool highlighted;
        public bool selected;
        Color fontColorUnselected;
        Color fontColorSelected;

        public bool isGray = false;

        int timeSinceLastFrame = 0;
        int millisecondsPerFrame = 30;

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

            fontOriginalSize = fontSize;
            fontDesignatedSize = fontSize * 2;

            position = new Vector2(positionX, positionY);
            // The origin is the text centre, so position is the middle of the string and growth
            // stays centred.
            origin = new Vector2((font.MeasureString(stringUsed).X / 2), (font.MeasureString(stringUsed).Y / 2));

            if (selected == true)
                fontColor = fontColorSelected;
            else
                fontColor = fontColorUnselected;
        }

        public void SetOriginRightCenter()
        {
            // Moves the origin to the right edge so the text is right-aligned at position.
            origin = new Vector2((font.MeasureString(stringUsed).X), (font.MeasureString(stringUsed).Y / 2));
        }

        public virtual void Update(GameTime gameTime)
        {
            if (isGray == false)
            {
                if (selected == true)
                {
                    highlighted = true;
                    fontColor = fontColorSelected;
                    GrowSelectedMenuItem(gameTime);
                }
                else
                {
                    fontSize = fontOriginalSize;
                    highlighted = false;
                    fontColor = fontColorUnselected;
                }
            }
            else
            {
                fontSize = fontOriginalSize;
                highlighted = false;
                // A gray item ignores selection and stays at its normal size.
                fontColor = Color.Gray;
            }
        }

        private void GrowSelectedMenuItem(GameTime gameTime)
        {
            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;
            // Every 30 ms the scale grows by 0.1 until it reaches the target, so going from 1.0 to
            // 2.0 takes about ten steps.
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                if (fontSize < fontDesignatedSize)
                    fontSize += 0.1f;
                else
                    fontSize = fontDesignatedSize;
                // The leftover time is dropped, not carried over, so growth depends on the frame
                // rate.
                timeSinceLastFrame = 0;
            }
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(font, stringUsed, position, fontColor, 0f, origin, fontSize, SpriteEffects.None, 0f);
        }
    }
}
