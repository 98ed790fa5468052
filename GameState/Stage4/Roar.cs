/*
 * Moves a horizontal projectile. Set places it at a position plus an offset, picks its direction
 * and revives it. Update moves it 5 pixels per update and kills it once it leaves the viewport
 * sideways.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Kolossus_Roar.Global_Variables;
using Kolossus_Roar.Camera;
using Kolossus_Roar.ObjectGeneration;

namespace Kolossus_Roar.GameState.Stage4
{
    class Roar : Sprite
    {
        bool isRight;

        Vector2 speedDefault = new Vector2(5, 0);
        Point frameSizeDef = new Point(38, 35),
              sheetSizeDef = new Point(1, 0);
        public Roar(Texture2D inpTexImg) : base (inpTexImg)
        {
            speed = speedDefault;
            frameSize = frameSizeDef;
            sheetSize = sheetSizeDef;

            startFrame = Point.Zero;
            currentFrame = startFrame;

            endFrame = sheetSize;
            millisecondsPerFrame = 300;
        }

        public override void Update(GameTime gameTime)
        {
            if (isRight)
                position.X += speed.X;
            else
                position.X -= speed.X;
            
            // On the right it dies as soon as its left edge reaches the viewport width. On the
            // left it waits until its right edge is at or past 0; with the 38-pixel frame, that is
            // X ≤ -38.
            if (position.X >= GENERAL.BOUNDING_VIEWPORT.Width)
                alive = false;
            else if (position.X + frameSize.X <= 0)
                alive = false;

            UpdateLoop(gameTime);
        }

        public void Set(Vector2 inpPos, Vector2 inpPosAdj, bool inpIsRight)
        {
            position.X = inpPos.X + inpPosAdj.X;
            position.Y = inpPos.Y + inpPosAdj.Y;
            isRight = inpIsRight;
            alive = true;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            base.Draw(gameTime, spriteBatch, camera);
        }
    }
}
