/*
 * Draws three textures stacked as one vertical column that follows a given point. The constructor
 * crops each Background's source rectangle to 5×15 pixels. Update places the three pieces top to
 * bottom, starting at the input position, and Draw renders them in that order. Update has to run
 * before Draw, or the column is drawn at its previous position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Kolossus_Roar.ObjectGeneration;

namespace Kolossus_Roar.GameState.Stage2
{
    class Tracer
    {
        Background tracer1, tracer2, tracer3;
        /// <summary>
        /// Sets both the crop size and the vertical spacing. For input Y = 100, the pieces sit at Y
        /// = 100, 115 and 130.
        /// </summary>
        Point frameSize = new Point(5, 15);
        public Tracer(Texture2D inpTracer1Tex, Texture2D inpTracer2Tex, Texture2D inpTracer3Tex)
        {
            tracer1 = new Background(inpTracer1Tex, Vector2.Zero);
            tracer1.textureImageRect.Height = frameSize.Y;
            tracer1.textureImageRect.Width = frameSize.X;

            tracer2 = new Background(inpTracer2Tex, Vector2.Zero);
            tracer2.textureImageRect.Height = frameSize.Y;
            tracer2.textureImageRect.Width = frameSize.X;

            tracer3 = new Background(inpTracer3Tex, Vector2.Zero);
            tracer3.textureImageRect.Height = frameSize.Y;
            tracer3.textureImageRect.Width = frameSize.X;
        }
        public void Update(Vector2 inpPos)
        {
            tracer1.position.X = inpPos.X;
            tracer1.position.Y = inpPos.Y;

            tracer2.position.X = inpPos.X;
            tracer2.position.Y = inpPos.Y + frameSize.Y;

            tracer3.position.X = inpPos.X;
            // Positioned from tracer2 instead of from inpPos, so it always sits directly below the
            // second piece.
            tracer3.position.Y = tracer2.position.Y + frameSize.Y;
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera.Camera2D camera)
        {
            tracer1.Draw(gameTime, spriteBatch, camera);
            tracer2.Draw(gameTime, spriteBatch, camera);
            tracer3.Draw(gameTime, spriteBatch, camera);
        }
    }
}
