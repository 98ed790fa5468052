/*
 * Extends the menu with optional scrolling backgrounds, a full-screen foreground and looping
 * music. The constructor used decides which of these are on. Draw paints the backgrounds, then the
 * foreground, then the items. The constructor without text calls the empty base menu, so it shows
 * only the visuals and never reports a confirm.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.Menu
{
    class MenuHandler : Menu
    {
        Texture2D[] scrollingBackgrounds;
        Rectangle[] scrollingBackgroundsPos;

        Texture2D foreground;
        /// <summary>
        /// The foreground is stretched over the whole bounding viewport.
        /// </summary>
        Rectangle foregroundPos = GENERAL.BOUNDING_VIEWPORT;

        bool scrollingBackgroundBool = false, foregroundBool = false;

        SoundEffectInstance music;
        bool musicBool = false;

        /// <summary>
        /// Widest and tallest selection measured with FONTS.ARIAL rather than the font passed in.
        /// Only the first constructor fills this; the others leave it at 0,0.
        /// </summary>
        public Point menuSize = new Point(0, 0);

        public MenuHandler(SpriteFont font, string[] selections, Point stringPosStart) : base(font, selections, true, stringPosStart)
        {
            for (int i = 0; i < selections.Length; i++)
            {
                if (menuSize.X < FONTS.ARIAL.MeasureString(selections[i]).X)
                    menuSize.X = (int)FONTS.ARIAL.MeasureString(selections[i]).X;
                if (menuSize.Y < FONTS.ARIAL.MeasureString(selections[i]).Y)
                    menuSize.Y = (int)FONTS.ARIAL.MeasureString(selections[i]).Y;
            }
        }

        public MenuHandler(Texture2D[] scrollingBackgrounds, Texture2D foreground, SoundEffectInstance music)
        {
            scrollingBackgroundBool = true;
            foregroundBool = true;
            musicBool = true;

            this.scrollingBackgrounds = scrollingBackgrounds;
            scrollingBackgroundsPos = new Rectangle[scrollingBackgrounds.Length];
            for (int i = 0; i < scrollingBackgrounds.Length; i++)
            {
                // Tiles are laid side by side, each one viewport wide, with tile i starting at X =
                // width·i.
                scrollingBackgroundsPos[i] = new Rectangle(GENERAL.BOUNDING_VIEWPORT.Width * i, 0, GENERAL.BOUNDING_VIEWPORT.Width, GENERAL.BOUNDING_VIEWPORT.Height);
            }

            this.foreground = foreground;

            this.music = music;
        }

        public MenuHandler(SpriteFont font, string[] selections, Point stringPosStart, Texture2D foreground) : base(font, selections, true, stringPosStart)
        {
            foregroundBool = true;

            this.foreground = foreground;
        }

        public MenuHandler(SpriteFont font, string[] selections, Point stringPosStart, Texture2D[] scrollingBackgrounds, Texture2D foreground, SoundEffectInstance music) : base(font, selections, true, stringPosStart)
        {
            scrollingBackgroundBool = true;
            foregroundBool = true;
            musicBool = true;

            this.scrollingBackgrounds = scrollingBackgrounds;
            scrollingBackgroundsPos = new Rectangle[scrollingBackgrounds.Length];
            for (int i = 0; i < scrollingBackgrounds.Length; i++)
            {
                scrollingBackgroundsPos[i] = new Rectangle(GENERAL.BOUNDING_VIEWPORT.Width * i, 0, GENERAL.BOUNDING_VIEWPORT.Width, GENERAL.BOUNDING_VIEWPORT.Height);
            }

            this.foreground = foreground;

            this.music = music;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (scrollingBackgroundBool)
                ScrollingBackgroundsDraw(spriteBatch);
            if (foregroundBool)
                ForegroundDraw(spriteBatch);

            base.Draw(gameTime, spriteBatch);
        }

        public override bool Update(GameTime gameTime, GamePadState gamePadState, GamePadState oldGamePadState)
        {
            if (scrollingBackgroundBool)
                ScrollingBackgroundsUpdate();
            if (musicBool)
                MusicUpdate();

            return base.Update(gameTime, gamePadState, oldGamePadState);
        }

        void ScrollingBackgroundsDraw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < scrollingBackgrounds.Length; i++)
            {
                spriteBatch.Draw(scrollingBackgrounds[i], scrollingBackgroundsPos[i], Color.White);
            }
        }

        void ScrollingBackgroundsUpdate()
        {
            for (int i = 0; i < scrollingBackgrounds.Length; i++)
            {
                // Each update shifts every tile one pixel left. A tile that is fully off the left
                // jumps to X = width. With two 800-pixel tiles, tile 0 jumps from -800 to 800 just
                // as tile 1 reaches 0, so the scroll has no gap.
                scrollingBackgroundsPos[i].X--;
                if (scrollingBackgroundsPos[i].X <= -GENERAL.BOUNDING_VIEWPORT.Width)
                    scrollingBackgroundsPos[i].X = GENERAL.BOUNDING_VIEWPORT.Width;
            }
        }

        void ForegroundDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(foreground, foregroundPos, Color.White);
        }

        void MusicUpdate()
        {
            // Polling for a stopped state restarts the music, which makes it loop.
            if (music.State == SoundState.Stopped)
                music.Play();
        }

        public override void Reset()
        {
            // Stop(true) stops immediately, and the next Update restarts the track from the
            // beginning.
            if (musicBool)
                music.Stop(true);

            base.Reset();
        }
    }
}
