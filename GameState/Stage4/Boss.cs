namespace Kolossus_Roar.GameState.Stage4
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Kolossus_Roar.ObjectGeneration;

    /// <summary>
    /// The final boss. It paces side to side at the height Reset gives it, and an attack roll
    /// takes it down to the floor, across to the far side at twice its pacing speed and back up.
    /// Each Hit costs one health; at zero it is dead at once.
    /// </summary>
    class Boss : Sprite
    {
        private enum RollState
        {
            Down,
            Across,
            Up
        }

        bool moveRight = true;

        public int healthMax = 100;
        public int healthCur;

        public bool attackRoll = false;
        RollState rollState;
        float rollTargetX;
        float paceY;
        /// <summary>
        /// The floor line Kollosus stands on in Stage4; a rolling boss's bottom is on it.
        /// </summary>
        float floorPosY = 635;

        public Boss(Texture2D inpTex)
            : base(inpTex)
        {
            healthCur = healthMax;
        }

        public void Reset(Vector2 inpPos)
        {
            position = inpPos;
            paceY = inpPos.Y;
            healthCur = healthMax;
            alive = true;
            attackRoll = false;
        }

        public override void Update(GameTime gameTime)
        {
            if (!attackRoll)
            {
                Move();
                OutOfBounds();
            }
            else
            {
                Roll();
            }
        }

        private void Move()
        {
            if (moveRight)
                position.X += speed.X;
            else
                position.X -= speed.X;
        }

        private void OutOfBounds()
        {
            if (position.X >= Global_Variables.GENERAL.BOUNDING_VIEWPORT_20P.Width - frameSize.X)
                moveRight = false;
            else if (position.X <= Global_Variables.GENERAL.BOUNDING_VIEWPORT_20P.X)
                moveRight = true;
        }

        /// <summary>
        /// Rolls toward the side of the screen it is farther from.
        /// </summary>
        public void StartAttackRoll()
        {
            attackRoll = true;
            rollState = RollState.Down;
            if (position.X + frameSize.X / 2 < Global_Variables.GENERAL.BOUNDING_VIEWPORT.Width / 2)
                rollTargetX = Global_Variables.GENERAL.BOUNDING_VIEWPORT_20P.Width - frameSize.X;
            else
                rollTargetX = Global_Variables.GENERAL.BOUNDING_VIEWPORT_20P.X;
        }

        private void Roll()
        {
            float rollSpeed = speed.X * 2;
            if (rollState == RollState.Down)
            {
                position.Y += rollSpeed;
                if (position.Y + frameSize.Y >= floorPosY)
                {
                    position.Y = floorPosY - frameSize.Y;
                    rollState = RollState.Across;
                }
            }
            else if (rollState == RollState.Across)
            {
                if (position.X < rollTargetX)
                    position.X = MathHelper.Min(position.X + rollSpeed, rollTargetX);
                else
                    position.X = MathHelper.Max(position.X - rollSpeed, rollTargetX);
                if (position.X == rollTargetX)
                    rollState = RollState.Up;
            }
            else
            {
                position.Y -= rollSpeed;
                if (position.Y <= paceY)
                {
                    position.Y = paceY;
                    attackRoll = false;
                }
            }
        }

        public void Hit()
        {
            healthCur--;
            if (healthCur <= 0)
                alive = false;
        }
    }
}
