/*
 * Falling hazard that the stage keeps in a reusable pool. SetAsteroid revives an instance just
 * above the top of the screen, at a given X, with a randomised velocity. Update then moves it by
 * that velocity once per call and marks it dead when it falls below the viewport. Animation timing
 * and drawing are left to the Sprite base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Global_Variables;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Camera;


namespace Kolossus_Roar.GameState.Stage2
{
    class Asteroid : Sprite
    {
        //variables

        //starting pos variables
        Point posXRan = new Point(0, 0);
        /// <summary>
        /// These ranges are in hundredths of a pixel per update, because SetAsteroid divides each
        /// random draw by 100: 200..800 becomes 2 to 8 and 200..400 becomes 2 to 4.
        /// </summary>
        Point speedXRan = new Point(200, 800);
        Point speedYRan = new Point(200, 400);

        //sheet variables
        Point defFrameSize = new Point(57, 48);
        Point defSheetSize = new Point(1, 0);
        int defMillisecondsPerFrame = 300;

        //methods

        //constructor
        public Asteroid(Texture2D inpTex)
            : base(inpTex)
        {
            //set sheets
            frameSize = defFrameSize;
            // These sheet settings are handed to the Sprite base here, and endFrame reuses the
            // sheet size.
            sheetSize = defSheetSize;
            millisecondsPerFrame = defMillisecondsPerFrame;
            startFrame = Point.Zero;
            currentFrame = startFrame;
            endFrame = defSheetSize;
        }

        //Updates the asteroid
        public override void Update(GameTime gameTime)
        {
            // Moving comes before the bounds test, so an asteroid is flagged dead on the same call
            // that carries it below the viewport.
            Move();
            OutOfBounds();

            // Frame animation is left to the base after the position has changed.
            base.UpdateLoop(gameTime);
        }

        //move asteroid
        void Move()
        {
            position.X += speed.X;
            position.Y += speed.Y;
        }

        //when to turn off asteroid
        void OutOfBounds()
        {
            // Only the bottom edge retires an asteroid.
            if (position.Y > GENERAL.BOUNDING_VIEWPORT.Height)
                alive = false;
        }

        //Draws the sprite to the game window
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            base.Draw(gameTime, spriteBatch, camera);
        }

        //sets asteroid 
        public void SetAsteroid(float inpPosX, float inpSpeedX)
        {
            // Reviving the slot here is what lets the stage's spawn loop count it as live.
            alive = true;

            position.X = inpPosX + GENERAL.RND.Next(posXRan.X, posXRan.Y) / 100f;
            // It starts one frame height (48 pixels) above the top, so it slides into view.
            position.Y = -1f * frameSize.Y;

            // With the stage's scroll speed of 5 passed in, horizontal speed lands between about 7
            // and 13, so the asteroid drifts right relative to the scrolling view.
            speed.X = inpSpeedX + GENERAL.RND.Next(speedXRan.X, speedXRan.Y) / 100f;
            speed.Y = GENERAL.RND.Next(speedYRan.X, speedYRan.Y) / 100f;
        }
    }
}
