using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.Menu
{
    /// <summary>
    /// Menu with optional scrolling backgrounds, a full-screen foreground and looping music, each
    /// drawn or updated only if its constructor set the matching flag.
    /// </summary>
    class MenuHandler : Menu
    {
        public Point menuSize = new Point(0, 0);

        //Backgrounds
        Texture2D[] scrollingBackgrounds;
        Rectangle[] scrollingBackgroundsPos;
        bool scrollingBackgroundBool = false;

        Texture2D foreground;
        Rectangle foregroundPos = new Rectangle(0, 0, 1280, 720);
        bool foregroundBool = false;

        SoundEffectInstance music;
        bool musicBool = false;

        public MenuHandler(SpriteFont font, string[] selections, Point stringPosStart)
            : base(font, selections, true, stringPosStart)
        {
            for (int i = 0; i < selections.Length; i++)
            {
                // menuSize holds the widest and tallest measured entry, not the total size of the
                // list.
                if (menuSize.X < FONTS.ARIAL.MeasureString(selections[i]).X)
                    menuSize.X = (int)FONTS.ARIAL.MeasureString(selections[i]).X;
                if (menuSize.Y < FONTS.ARIAL.MeasureString(selections[i]).Y)
                    menuSize.Y = (int)FONTS.ARIAL.MeasureString(selections[i]).Y;
            }
        }

        //Create background without caring for position
        public MenuHandler(Texture2D[] scrollingBackgrounds, Texture2D foreground, SoundEffectInstance music)
        {
            scrollingBackgroundBool = true;
            foregroundBool = true;
            musicBool = true;

            this.scrollingBackgrounds = scrollingBackgrounds;
            scrollingBackgroundsPos = new Rectangle[scrollingBackgrounds.Length];
            for (int i = 0; i < scrollingBackgrounds.Length; i++)
            {
                // Tiles are laid side by side in 1280-pixel steps, so tile 2 starts at x = 2560.
                scrollingBackgroundsPos[i] = new Rectangle(1280 * i, 0, 1280, 720);
            }

            this.foreground = foreground;
            this.music = music;
        }

        //Creates menu with background image
        public MenuHandler(SpriteFont font, string[] selections, Point stringPosStart, Texture2D foreground)
            : base(font, selections, true, stringPosStart)
        {
            foregroundBool = true;
            this.foreground = foreground;
        }

        public MenuHandler(SpriteFont font, string[] selections, Point stringPosStart, Texture2D[] scrollingBackgrounds, Texture2D foreground, SoundEffectInstance music)
            : base(font, selections, true, stringPosStart)
        {
            scrollingBackgroundBool = true;
            foregroundBool = true;
            musicBool = true;

            this.scrollingBackgrounds = scrollingBackgrounds;
            scrollingBackgroundsPos = new Rectangle[scrollingBackgrounds.Length];
            for (int i = 0; i < scrollingBackgrounds.Length; i++)
            {
                scrollingBackgroundsPos[i] = new Rectangle(1280 * i, 0, 1280, 720);
            }

            this.foreground = foreground;

            this.music = music;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (scrollingBackgroundBool == true)
                ScrollingBackgroundsDraw(spriteBatch);
            if (foregroundBool == true)
                ForegroundDraw(spriteBatch);

            base.Draw(gameTime, spriteBatch);
        }

        public override bool Update(GameTime gameTime, GamePadState gamePadState, GamePadState oldGamePadState)
        {
            if (scrollingBackgroundBool == true)
                ScrollingBackgroundsUpdate();
            if (musicBool == true)
                MusicUpdate();

            return base.Update(gameTime, gamePadState, oldGamePadState);
        }


        private void ScrollingBackgroundsDraw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < scrollingBackgrounds.Length; i++)
            {
                spriteBatch.Draw(scrollingBackgrounds[i], scrollingBackgroundsPos[i], Color.White);
            }
        }

        private void ScrollingBackgroundsUpdate()
        {
            for (int i = 0; i < scrollingBackgrounds.Length; i++)
            {
                scrollingBackgroundsPos[i].X--;
                // A tile that scrolls fully off the left edge wraps to x = 1280; with two tiles,
                // that keeps the strip continuous.
                if (scrollingBackgroundsPos[i].X <= -1280)
                    scrollingBackgroundsPos[i].X = 1280;
            }
        }

        private void ForegroundDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(foreground, foregroundPos, Color.White);
        }

        private void MusicUpdate()
        {
            // Restarts the music whenever it has stopped, so it loops while the menu is updated.
            if (music.State == SoundState.Stopped) music.Play();
        }

        public override void Reset()
        {
            // Stopping the music immediately means the next Update starts it from the beginning.
            if (musicBool == true)
                music.Stop(true);
            base.Reset();
        }
    }
}
