/*
 * A sprite with a fixed lifetime. The constructor sets up a 200x200 frame sheet that steps every
 * 300 ms. Each Update adds the elapsed time to a timer, and once 1000 ms have passed, Reset marks
 * the sprite not alive and rewinds its frame and timer. Every Update then hands control to the
 * base Sprite to advance the animation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Kolossus_Roar;
using Kolossus_Roar.Camera;
using Kolossus_Roar.Global_Variables;
using Kolossus_Roar.ObjectGeneration;

namespace Kolossus_Roar.Characters
{
    class RoarBubble : Sprite
    {
        #region Variables: Private

        int millisecondsPerFrameDefault = 300;
        Point frameSizeDefault = new Point(200, 200);
        Point sheetSizeDefault = new Point(3, 0);
        Point startFrameDefault = new Point(0, 0);
        Point endFrameDefault = new Point(3, 0);

        private int lifeMilliseconds = 1000;
        private int lifeTimer = 0;

        #endregion
        #region Methods: Constructor

        public RoarBubble(Texture2D inpTexImg)
            : base(inpTexImg)
        {
            frameSize = frameSizeDefault;
            sheetSize = sheetSizeDefault;
            startFrame = startFrameDefault;
            currentFrame = startFrameDefault;
            endFrame = endFrameDefault;
            millisecondsPerFrame = millisecondsPerFrameDefault;
            node = new Node(guid);
        }

        #endregion
        #region Methods: Update

        public void Reset()
        {
            lifeTimer = 0;
            currentFrame = startFrameDefault;

            alive = false;
            
            this.ResetFramerate();
        }

        public void Update(GameTime gameTime)
        {
            lifeTimer += gameTime.ElapsedGameTime.Milliseconds;
            // The timer counts game milliseconds. At 16 ms per tick it reaches 1008 on the 63rd
            // call, so Reset runs before base.Update in that same call.
            if (!(lifeTimer < lifeMilliseconds))
                this.Reset();
            base.Update(gameTime);
        }

        #endregion

        
    }    
}
