using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.Camera
{
    public class Camera2D
    {
        /// <summary>
        /// WORLDWIDTH and WORLDHEIGHT are not used here. Horizontal clamping uses leftBound and
        /// rightBound instead.
        /// </summary>
        private const int WORLDWIDTH = 8960;
        private const int WORLDHEIGHT = 720;
        public Vector2 _position = Vector2.Zero;
        public float _viewportWidth = 0;
        public float _viewportHeight = 0;

        public int rightMostPlayer;
        public int leftMostPlayer;

        public int leftBound = 0;
        public int rightBound = 7670;

        public int topBound = -1000;
        public int bottomBound = 0;

        private int rightMost;
        private int leftMost;
        private int topMost;
        private int bottomMost;

        //turns on and off the cameras shake
        public bool cameraShake = false;
        //integers to help guage the direction and distance of the cameras shake
        private int randomDirection;
        private int randomChange;

        public Camera2D(GraphicsDeviceManager graphics, Vector2 position)
        {
            _viewportWidth = graphics.GraphicsDevice.Viewport.Width;
            _viewportHeight = graphics.GraphicsDevice.Viewport.Height;

            // The margins are worked out once from the viewport at construction and are not used
            // elsewhere in this class. With a 1280 width, rightMost is 653 and leftMost is 426.
            rightMost = (int)(_viewportWidth * (0.6666667f) - 200);
            leftMost = (int)(_viewportWidth * (0.33333334f));
            topMost = (int)(_viewportHeight * (0.33333334f)) - 100;
            bottomMost = (int)(_viewportHeight * (0.6666667f));

            _position = position;

        }

        /*
    * Centers the camera between the left most and right most players and keeps it within the bounds.
    */
        public void Update(GameTime gameTime, Vector2 position)
        {
            // Centres the view on the midpoint between the outer players. The 130 widens the span,
            // presumably by one sprite width, and 640 is half of a 1280-wide screen. For example,
            // players at 1000 and 1200 give 1000 + 165 - 640 = 525.
            _position.X = leftMostPlayer + (rightMostPlayer + 130 - leftMostPlayer) / 2 - 640;
            // Y rests on bottomBound, so like X it is set anew each frame and a shake lasts one
            // frame.
            _position.Y = bottomBound;

            // Shake is applied before the clamps, so at a bound the horizontal jitter is cut off.
            if (cameraShake)
                CameraShake();

            if (_position.X < leftBound)
                _position.X = leftBound;

            if (_position.X > rightBound)
                _position.X = rightBound;

            // Y is only clamped from below, which cuts off downward shakes. topBound is not used.
            if (_position.Y > bottomBound)
            {
                _position.Y = bottomBound;
            }
        }

        //This transform only translates to game position to the camera position
        public Vector2 Transform(Vector2 point)
        {

            // Gives screen coordinates. IsObjectVisible expects a point already transformed this
            // way.
            return new Vector2(point.X - _position.X, point.Y - _position.Y);
        }

        /// <summary>
        /// Checks the whole texture size rather than one frame, so a sprite sheet is tested by its
        /// full sheet width and height.
        /// </summary>
        public bool IsObjectVisible(Vector2 position, Texture2D obj)
        {
            //Check that the X position is within the visible range
            if (position.X > _viewportWidth || position.X + obj.Width < 0)
                return false;

            //check that the Y position is within the visible range
            if (position.Y > _viewportHeight || position.Y + obj.Height < 0)
                return false;

            return true;
        }

        /*
         * Camera shake moves the view by a small random distance in a random direction
         * to give the illusion that the background is shaking.
         */
        private void CameraShake()
        {
            //determines the direction and distance of the shake
            randomDirection = GENERAL.RND.Next(4) + 1;
            // Next(4, 10) returns 4 to 9 pixels, and Next(4) + 1 returns a direction from 1 to 4.
            randomChange = GENERAL.RND.Next(4, 10);

            //right shake
            if (randomDirection == 1)
                _position.X += randomChange;
            //left shake
            if (randomDirection == 2)
                _position.X -= randomChange;
            //down shake
            if (randomDirection == 3)
                _position.Y += randomChange;
            //up shake
            if (randomDirection == 4)
                _position.Y -= randomChange;
                
        }
    }
}
