#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Kolossus_Roar.Global_Variables
{
    class GENERAL
    {
        /// <summary>
        /// One shared generator, so rapid repeated seeding does not give repeated sequences.
        /// </summary>
        public static System.Random RND = new System.Random();
        /// <summary>
        /// Screen size in pixels, which the bounds checks and background layout use as the
        /// viewport.
        /// </summary>
        public static readonly Rectangle BOUNDING_VIEWPORT = new Rectangle(0, 0, 1280, 720);
        public static readonly Rectangle BOUNDING_VIEPORT_20P = new Rectangle(128, 72, 1152, 648);
        public static bool TRIAL_BLOCK = false;
    }
}
