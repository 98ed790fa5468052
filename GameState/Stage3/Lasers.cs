/*
 * Two laser shots that are fired together from one point and fall straight down. FireLasers marks
 * the pair alive and places each shot at a fixed offset from the given position. Update moves both
 * down 6 pixels per call until the left shot reaches the viewport bottom. LaserColLeft and
 * LaserColRight return 20 by 20 rectangles for hit tests, and both shots are Background objects
 * drawn through the camera.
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


namespace Kolossus_Roar.GameState.Stage3
{
    class Lasers
    {
        public Background laserLeft; 
        public Background laserRight;

        //laser pos adjust
        float posXAdjLaserLeft = 54;
        float posYAdjLaserLeft = 80;

        float posXAdjLaserRight = 100;
        float posYAdjLaserRight = 80;

        /// <summary>
        /// This size sets each shot's texture rectangle, and the collision rectangles take their
        /// width and height from it.
        /// </summary>
        int laserRectSize = 20;

        /// <summary>
        /// FireLasers sets this flag and Update clears it; Update and Draw themselves run whatever
        /// its value.
        /// </summary>
        public bool alive = false;

        float laserSpeedY = 6f;

        public Lasers(Texture2D inpTex)
        {
            laserLeft = new Background(inpTex, Vector2.Zero);
            laserLeft.textureImageRect.Width = laserRectSize;
            laserLeft.textureImageRect.Height = laserRectSize;
            laserLeft.layerDepth = 0.1f;

            laserRight = new Background(inpTex, Vector2.Zero);
            laserRight.textureImageRect.Width = laserRectSize;
            laserRight.textureImageRect.Height = laserRectSize;
            laserRight.layerDepth = 0.1f;
        }

        public void Update(GameTime gameTime)
        {
            laserLeft.position.Y += laserSpeedY;
            laserRight.position.Y += laserSpeedY;

            // Only the left shot is tested; both use a Y offset of 80 and the same speed, so they
            // reach the bottom together.
            if (laserLeft.position.Y >= GENERAL.BOUNDING_VIEWPORT.Height)
                alive = false;
        }

        //fire lasers
        public void FireLasers(Vector2 inpPos)
        {
            alive = true;

            // For example, firing from (300, 100) puts the left shot at (354, 180) and the right
            // shot at (400, 180).
            laserLeft.position.X = inpPos.X + posXAdjLaserLeft;
            laserLeft.position.Y = inpPos.Y + posYAdjLaserLeft;

            laserRight.position.X = inpPos.X + posXAdjLaserRight;
            laserRight.position.Y = inpPos.Y + posYAdjLaserRight;
        }

        //sets lasers colission
        public Rectangle LaserColLeft()
        {
            // The position is truncated to int, so 354.7 becomes 354, and the size comes from
            // textureImageRect.
            return new Rectangle(
                (int)laserLeft.position.X, 
                (int)laserLeft.position.Y, 
                laserLeft.textureImageRect.Width,
                laserLeft.textureImageRect.Height);
        }
        public Rectangle LaserColRight()
        {
            return new Rectangle(
                (int)laserRight.position.X,
                (int)laserRight.position.Y,
                laserRight.textureImageRect.Width,
                laserRight.textureImageRect.Height);
        }

        //draw lasers
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            laserLeft.Draw(gameTime, spriteBatch, camera);
           laserRight.Draw(gameTime, spriteBatch, camera);
        }
    }
}
