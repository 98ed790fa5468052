/*
 * Shows a vertical list of text items with exactly one selected. The stick or d-pad moves the
 * selection, and Update returns true on a fresh A press. The parameterless constructor builds an
 * empty menu whose Update, Draw and Reset do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Kolossus_Roar.Menu
{
    class Menu
    {
        public float layerDepth;
        protected string[] selections;

        /// <summary>
        /// While hitFirst is false, an input already held down moves the selection without needing
        /// a release first. The first move sets it true.
        /// </summary>
        bool hitFirst, menuNull = false;
        protected int stringPositionYInterval = 30;

        Point stringPosStart;
        Color colorUnselected = Color.Green, colorSelected = Color.BlueViolet;

        MenuItem[] menuItems;

        public int selectedMenuItem = 0;

        public Menu()
        {
            menuNull = true;
        }

        public Menu(SpriteFont font, string[] selections, bool hitFirst, Point stringPosStart)
        {
            this.hitFirst = hitFirst;
            this.stringPosStart = stringPosStart;

            this.selections = selections;
            this.menuItems = new MenuItem[selections.Length];

            // Items are spaced 30 pixels apart, so the third item sits at start Y + 60. Only the
            // first starts selected.
            for (int i = 0; i < selections.Length; i++)
            {
                if (i == 0)
                    menuItems[i] = new MenuItem(stringPosStart.X, stringPosStart.Y, font, 1f, true, colorUnselected, colorSelected, true, selections[i]);
                else
                    menuItems[i] = new MenuItem(stringPosStart.X, stringPosStart.Y + (stringPositionYInterval * i), font, 1f, false, colorUnselected, colorSelected, false, selections[i]);
            }
        }

        public virtual bool Update(GameTime gameTime, GamePadState gamePadState, GamePadState oldGamePadState)
        {
            if (!menuNull)
            {
                for (int i = 0; i < selections.Length; i++)
                {
                    menuItems[i].Update(gameTime);
                }

                // Up needs the stick crossing 0.8 or a fresh d-pad press, and is ignored on the
                // top item. It takes priority over down, and at most one step happens per update.
                if ((gamePadState.ThumbSticks.Left.Y >= 0.8 && (oldGamePadState.ThumbSticks.Left.Y < 0.8 || !hitFirst) ||
                            gamePadState.DPad.Up == ButtonState.Pressed && (oldGamePadState.DPad.Up == ButtonState.Released || !hitFirst)) &&
                            selectedMenuItem != 0)
                {
                    hitFirst = true;

                    menuItems[selectedMenuItem].selected = false;
                    selectedMenuItem--;
                    menuItems[selectedMenuItem].selected = true;
                }

                else if ((gamePadState.ThumbSticks.Left.Y <= -0.8 && (oldGamePadState.ThumbSticks.Left.Y > -0.8 || !hitFirst) ||
                            gamePadState.DPad.Down == ButtonState.Pressed && (oldGamePadState.DPad.Down == ButtonState.Released || !hitFirst)) &&
                            selectedMenuItem != selections.Length - 1)
                {
                    hitFirst = true;

                    menuItems[selectedMenuItem].selected = false;
                    selectedMenuItem++;
                    menuItems[selectedMenuItem].selected = true;
                }

                // Confirm is checked even in the update that moved the selection. Callers read
                // selectedMenuItem to see which item was chosen.
                if (ConfirmPressed(gamePadState, oldGamePadState))
                    return true;
            }

            return false;
        }

        bool ConfirmPressed(GamePadState gamePadState, GamePadState oldGamePadState)
        {
            if (gamePadState.Buttons.A == ButtonState.Pressed && oldGamePadState.Buttons.A == ButtonState.Released)
            {
                return true;
            }

            return false;
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!menuNull)
            {
                for (int i = 0; i < selections.Length; i++)
                {
                    menuItems[i].Draw(gameTime, spriteBatch, layerDepth);
                }
            }
        }

        /// <summary>
        /// Moves the selection back to the first item.
        /// </summary>
        public virtual void Reset()
        {
            if (!menuNull)
            {
                menuItems[selectedMenuItem].selected = false;
                selectedMenuItem = 0;
                menuItems[selectedMenuItem].selected = true;
            }
        }
    }
}
