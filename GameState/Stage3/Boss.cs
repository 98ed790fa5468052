/*
 * A boss enemy that slides back and forth across a viewport band, loses one health per hit, and
 * spins and shrinks before it disappears. A hit switches it to the hit frames and freezes it for
 * one second, after which InvincibleTimer restores the idle frames and movement. It owns a fixed
 * pool of lasers: ShootLasers revives the first dead one, Update and Draw touch only live ones,
 * and a fatal hit kills them all. Reset restores flags and visuals but leaves health and position
 * unchanged.
 */
namespace Kolossus_Roar.GameState.Stage3
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Kolossus_Roar.Camera;
    using Kolossus_Roar.ObjectGeneration;

    class Boss : Sprite
    {
        Point defFrameSize;
        Point defSheetSize;

        Point startFrameIdle;
        Point endFrameIdle;

        Point startFrameHit;
        Point endFrameHit;

        int defMillisecondsPerFrame;
        float defSpeedX;

        bool moveRight = true;

        public int healthMax = 3;
        public int healthCur;

        bool invincible = false;
        int hitMilliseconds = 1000;
        int hitTimer = 0;

        public Lasers[] lasers = new Lasers[20];

        public bool deathAnim = false;
        int deathAnimTimer = 0;
        int deathAnimMil = 3000;
        public float deathAnimRot = 0f;
        float deathAnimRotInc = .1f;
        public float deathAnimScale = 1f;
        float deathAnimScaleDec = .005f;
        
        public Boss(Texture2D inpTex, Texture2D inpLaserTex)
            : base(inpTex)
        {
            // These values replace the whole-texture frame size that the base constructor set.
            defFrameSize = new Point(184, 170);
            defSheetSize = new Point(2, 1);
            defMillisecondsPerFrame = 300;

            // Through UpdateLoop, idle alternates between (0,0) and (1,0): stepping from (0,0) to
            // X=1 reaches endFrame, so the frame becomes (1,0), and the next step past X=1 jumps
            // back to startFrame. Hit alternates between (2,0) and (0,1), because X=3 exceeds
            // sheetSize.X=2 and wraps to row 1.
            startFrameIdle = new Point(0, 0);
            endFrameIdle = new Point(1, 0);
            startFrameHit = new Point(2, 0);
            endFrameHit = new Point(0, 1);

            defSpeedX = 3f;


            frameSize = defFrameSize;
            sheetSize = defSheetSize;
            millisecondsPerFrame = defMillisecondsPerFrame;
            startFrame = startFrameIdle;
            currentFrame = startFrame;
            endFrame = endFrameIdle;
            speed.X = defSpeedX;

            position.Y = 100;
            // The boss starts at the band's left edge and moves right first.
            position.X = Global_Variables.GENERAL.BOUNDING_VIEWPORT_10P.X;

            healthCur = healthMax;

            for (int i = 0; i < lasers.Length; i++)
            {
                lasers[i] = new Lasers(inpLaserTex);
            }
        }

        public void Reset()
        {
            startFrame = startFrameIdle;
            currentFrame = startFrame;
            endFrame = endFrameIdle;

            alive = true;

            deathAnim = false;
            rotation = 0f;
            scale = 1f;
            deathAnimRot = 0f;
            deathAnimScale = 1f;

            invincible = false;
            hitTimer = 0;
        }

        public override void Update(GameTime gameTime)
        {
            // The boss moves only while it is not invincible, so each hit pauses it for
            // hitMilliseconds.
            if (!deathAnim)
            {
                if (!invincible)
                {
                    Move();
                    OutOfBounds();
                }
                else
                {
                    InvincibleTimer(gameTime);
                }

                for (int i = 0; i < lasers.Length; i++)
                {
                    if (lasers[i].alive)
                        lasers[i].Update(gameTime);
                }
            }
            else if (deathAnim)
            {
                DeathAnimation(gameTime);
            }
            // This runs on every path, so the animation keeps playing while the boss is frozen or
            // dying.
            base.UpdateLoop(gameTime);

        }

        public void Hit()
        {
            if (!invincible)
            {
                healthCur--;

                startFrame = startFrameHit;
                currentFrame = startFrame;
                endFrame = endFrameHit;
                // invincible is never cleared on the fatal hit, so further hits are ignored until
                // Reset.
                invincible = true;

                if (healthCur <= 0)
                {
                    deathAnim = true;

                    for (int i = 0; i < lasers.Length; i++)
                    {
                        lasers[i].alive = false;
                    }
                }
            }
        }

        private void DeathAnimation(GameTime gameTime)
        {
            //rotate
            deathAnimRot = deathAnimRotInc;
            // Rotation grows by 0.1 radians per update, not per millisecond.
            rotation += deathAnimRot;

            //scale
            scale = deathAnimScale;
            // Scale is applied before it drops, and it drops per update. For example, 180 updates
            // in 3000 ms take it from 1 down to about 0.1.
            deathAnimScale -= deathAnimScaleDec;

            //timer
            deathAnimTimer += gameTime.ElapsedGameTime.Milliseconds;
            // After 3000 ms the boss is marked dead and the timer is cleared for the next death.
            if (deathAnimTimer >= deathAnimMil)
            {
                deathAnimTimer = 0;
                deathAnim = false;
                alive = false;
            }
        }

        private void InvincibleTimer(GameTime gameTime)
        {
            hitTimer += gameTime.ElapsedGameTime.Milliseconds;
            // ElapsedGameTime.Milliseconds is summed until it reaches 1000. Then the idle frames
            // return and the counter restarts.
            if (hitTimer >= hitMilliseconds)
            {
                startFrame = startFrameIdle;
                currentFrame = startFrame;
                endFrame = endFrameIdle;
                invincible = false;
                hitTimer = 0;
            }
        }

        private void Move()
        {
            if (moveRight)
            {
                position.X += speed.X;
            }
            else
            {
                position.X -= speed.X;
            }
        }

        public void ShootLasers()
        {
            for (int i = 0; i < lasers.Length; i++)
            {
                if (!lasers[i].alive)
                {
                    // Each laser spawns at the boss's top-left position. Only one fires per call,
                    // and nothing fires when all of them are live.
                    lasers[i].FireLasers(position);
                    return;
                }
            }
        }

        private void OutOfBounds()
        {
            // Move runs before this check, so the boss can overshoot a turn point by up to speed.X
            // (3 pixels) before it reverses.
            if (position.X >= Global_Variables.GENERAL.BOUNDING_VIEWPORT_10P.Width - frameSize.X)
                moveRight = false;
            else if (position.X <= Global_Variables.GENERAL.BOUNDING_VIEWPORT_10P.X)
                moveRight = true;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            // Lasers are hidden during the death animation. The boss itself is still drawn.
            if (!deathAnim)
            {
                for (int i = 0; i < lasers.Length; i++)
                {
                    if (lasers[i].alive)
                        lasers[i].Draw(gameTime, spriteBatch, camera);
                }
            }
            base.Draw(gameTime, spriteBatch, camera);
        }
    }
}
