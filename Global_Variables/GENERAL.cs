/*
 * Holds shared static values: one Random, a fixed 1280x720 viewport rectangle with two inset
 * variants, and the TRIAL_BLOCK flag that the buy screen clears.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Kolossus_Roar.Global_Variables
{ // GENERAL
    class GENERAL
    {
        public GENERAL()
        {
        }
        public static Random RND = new Random();

        public static readonly Rectangle BOUNDING_VIEWPORT = new Rectangle(0, 0, 1280, 720);
        public static readonly Rectangle BOUNDING_VIEWPORT_10P = new Rectangle(64, 36, 1216, 684);
        public static readonly Rectangle BOUNDING_VIEWPORT_20P = new Rectangle(128, 72, 1152, 648);

        public static bool TRIAL_BLOCK = false;
    }
}
