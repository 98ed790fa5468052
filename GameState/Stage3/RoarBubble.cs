/*
 * A single-frame 242×216 sprite used as the player's roar bubble. Start, current and end frame are
 * all (0,0), so the animation never changes frame. Player sets its position and visibility and
 * drives its updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Kolossus_Roar.GameState.Stage3
{
    class RoarBubble : ObjectGeneration.Sprite
    {
        private int millisecondsPerFrameDefault = 300;
        /// <summary>
        /// Half of this width (121) is the bubble half-width that Player.BounceXPercent uses to
        /// turn a hit position into a bounce factor.
        /// </summary>
        private Point frameSizeDefault = new Point(242, 216);
        private Point sheetSizeDefault = new Point(0, 0);
        private Point startFrameDefault = new Point(0, 0);
        private Point endFrameDefault = new Point(0, 0);
        public RoarBubble(Texture2D inpTex) : base(inpTex)
        {
            frameSize = frameSizeDefault;
            sheetSize = sheetSizeDefault;
            startFrame = startFrameDefault;
            currentFrame = startFrameDefault;
            endFrame = endFrameDefault;
            millisecondsPerFrame = millisecondsPerFrameDefault;
        }
    }
}
