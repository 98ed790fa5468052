using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Kolossus_Roar.Menu
{
    /// <summary>
    /// Vertical list of text items moved by stick or D-pad and confirmed with A; the selected
    /// item's index is selectedMenuItem.
    /// </summary>
    class Menu
    {
        MenuItem[] menuItems;
        string[] selections;
        bool hitFirst;
        bool menuNull = false;
        int stringPositionYInterval = 30;
        Point stringPosStart;
        Color colorUnselected = Color.White;
        Color colorSelected = Color.Orange;
        public int selectedMenuItem = 0;


        public Menu()
        {
            // A menu built this way has no items; Update, Draw and Reset do nothing.
            menuNull = true;
        }

        public Menu(SpriteFont font, string[] selections, bool hitFirst, Point stringPosStart)
        {
            this.hitFirst = hitFirst;
            this.stringPosStart = stringPosStart;
            this.selections = selections;
            menuItems = new MenuItem[selections.Length];
            for (int i = 0; i < selections.Length; i++)
            {
                if (i == 0)
                {
                    menuItems[i] = new MenuItem(stringPosStart.X, stringPosStart.Y, font, 1.0f, true, colorUnselected, colorSelected, true, selections[i]);
                }
                else
                {
                    // Items are stacked every 30 pixels below the first, so item 2 sits at
                    // stringPosStart.Y + 60.
                    menuItems[i] = new MenuItem(stringPosStart.X, stringPosStart.Y + stringPositionYInterval * i, font, 1.0f, false, colorUnselected, colorSelected, false, selections[i]);
                }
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

                // The stick counts as up at 0.8 or more, and only on the frame it crosses that
                // line, so holding it moves the selection once. While hitFirst is false, holding
                // counts every frame. Nothing moves above item 0.
                if (((gamePadState.ThumbSticks.Left.Y >= 0.8 && (oldGamePadState.ThumbSticks.Left.Y < 0.8 || hitFirst == false))
                    || (gamePadState.DPad.Up == ButtonState.Pressed && (oldGamePadState.DPad.Up == ButtonState.Released || hitFirst == false))) && !(selectedMenuItem == 0))
                {
                    hitFirst = true;
                    menuItems[selectedMenuItem].selected = false;
                    selectedMenuItem--;
                    menuItems[selectedMenuItem].selected = true;
                }
                else if (((gamePadState.ThumbSticks.Left.Y <= -0.8 && (oldGamePadState.ThumbSticks.Left.Y > -0.8 || hitFirst == false))
                    || (gamePadState.DPad.Down == ButtonState.Pressed && (oldGamePadState.DPad.Down == ButtonState.Released || hitFirst == false))) && !(selectedMenuItem == selections.Length - 1))
                {
                    hitFirst = true;
                    menuItems[selectedMenuItem].selected = false;
                    selectedMenuItem++;
                    menuItems[selectedMenuItem].selected = true;
                }

                // A counts on its press edge, unlike DetectPlayer, which uses release.
                if (StartGame(gamePadState, oldGamePadState))
                    return true;
            }
            return false;
        }
        private bool StartGame(GamePadState gamePadState, GamePadState oldGamePadState)
        {
            if (gamePadState.Buttons.A == ButtonState.Pressed && oldGamePadState.Buttons.A == ButtonState.Released)
                return true;
            else
                return false;
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!menuNull)
            {
                for (int i = 0; i < selections.Length; i++)
                {
                    menuItems[i].Draw(gameTime, spriteBatch);
                }
            }
        }
        public virtual void Reset()
        {
            if (!menuNull)
            {
                // Clears the old highlight before moving it to item 0 so exactly one item stays
                // selected.
                menuItems[selectedMenuItem].selected = false;
                selectedMenuItem = 0;
                menuItems[selectedMenuItem].selected = true;
            }
        }
    }
}
