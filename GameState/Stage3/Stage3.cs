/*
 * Runs stage 3 as a game component. LoadContent creates 200 random stars, the player, one
 * asteroid, and a boss with lasers and a health bar. Until the boss dies, each Update fires lasers
 * on a timer, updates the player and enemies, and resolves collisions. In those collisions, the
 * roar bubble knocks the asteroid into a bounce, a bouncing asteroid that reaches the boss damages
 * it and raises the difficulty, and touching a laser sets gameOver. After the boss dies, only a
 * teaser image is shown, and gameOver is set once 5200 ms have passed. Update and Draw take extra
 * camera and gamepad arguments, so the owner has to call them directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Kolossus_Roar.GameState.Stage3
{
    class Stage3 : DrawableGameComponent
    {
        //Background Objects
        Texture2D starsTex; Vector2 starPos;
        /// <summary>
        /// Placed once at random within the viewport size in LoadBackgroundObjects. They are drawn
        /// every frame but never moved.
        /// </summary>
        ObjectGeneration.Background[] stars = new ObjectGeneration.Background[200];
        public Player player; Vector2 playerPos = new Vector2(700, 600); Texture2D playerTex; Texture2D bubbleTex; SoundEffect playerRoar;
        Asteroid asteroid; Texture2D asteroidTex;
        Boss boss; Texture2D bossTex; Texture2D bossLaserTex;
        /// <summary>
        /// bossHealthBarFrameSizeDef.X is the bar width at full health; the width shrinks in
        /// proportion to the boss's remaining health.
        /// </summary>
        ObjectGeneration.Background bossHealthBar; Texture2D bossHealthBarTex; Vector2 bossHealthBarPos = new Vector2(400, 72);
        Point bossHealthBarFrameSizeDef = new Point(500, 50);
        ObjectGeneration.Background bossTeaser; Texture2D bossCutTex;
        SoundEffect bossCutSound; public SoundEffectInstance bossCutSoundPlayer;
        public bool gameOver = false;
        public bool nextStage = false;
        int bossShootLaserTimer = 0;
        int bossShootLaserMillDef = 2000;
        /// <summary>
        /// The current gap between laser volleys. It starts at 2000 ms and drops by 175 ms per
        /// difficulty step, so after three steps it is 2000 − 525 = 1475 ms.
        /// </summary>
        int bossShootLaserMill = 2000; int laserDifficultyInc = 175;
        int cutsceneTimer = 0; int cutsceneMilliseconds = 5200;
        int bossMaxHealth = 11;
        /// <summary>
        /// A difficulty step happens when the damage taken (bossMaxHealth − healthCur) reaches
        /// difficultyCur + difficultyInc. Each step adds bossSpeedXInc to the boss's speed. With an
        /// increment of 1, every hit that lowers health by at least one is a step. At most one step
        /// happens per hit.
        /// </summary>
        int difficultyInc = 1; int difficultyCur = 0; float bossSpeedXInc = 2; float bossSpeedXDef = 2;

        public Stage3(Game game): base(game) 
        {
        }

        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// Reset uses the boss, asteroid and health bar created here, so it must not be called
        /// before content is loaded.
        /// </summary>
        protected override void LoadContent()
        {            
            LoadBackgroundObjects();
            LoadPlayer();
            LoadEnemies();
            base.LoadContent();
        }
        /// <summary>
        /// Sets the boss, its timers, the difficulty and the camera X back to their starting
        /// values. The player is left as it is.
        /// </summary>
        public void Reset(Camera.Camera2D camera)
        {
            camera._position.X = 0;
            cutsceneTimer = 0;
            nextStage = false;
            gameOver = false;
            boss.healthMax = bossMaxHealth;
            boss.healthCur = boss.healthMax;
            // When healthCur equals healthMax, this gives the full 500-pixel width.
            bossHealthBar.textureImageRect.Width = (int)((float)boss.healthCur / boss.healthMax * bossHealthBarFrameSizeDef.X);
            boss.speed.X = bossSpeedXDef;
            boss.position.X = Global_Variables.GENERAL.BOUNDING_VIEWPORT_10P.X;
            bossShootLaserMill = bossShootLaserMillDef;
            bossShootLaserTimer = 0;
            boss.Reset();
            difficultyCur = 0;
            // Deactivates any lasers left over from the previous attempt. With the asteroid marked
            // not alive, the next update respawns it through SetAsteroid.
            for (int i = 0; i < boss.lasers.Length; i++)
            {
                boss.lasers[i].alive = false;
            }
            asteroid.alive = false;
        }
        public virtual void Update(GameTime gameTime, Camera.Camera2D camera, GamePadState state, GamePadState stateOld)
        {
            // Once nextStage is set, gameplay stops and only the cutscene timer advances. At that
            // point, gameOver means the cutscene has finished.
            if (!nextStage)
            {
                FireLasers(gameTime);
                UpdateBackground(camera);
                player.Update(gameTime, camera, state, stateOld);
                UpdateEnemies(gameTime, camera);
                Collisions();
            }
            else
            {
                cutsceneTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (cutsceneTimer >= cutsceneMilliseconds)
                {
                    gameOver = true;
                }
            }
        }
        private void FireLasers(GameTime gameTime)
        {
            bossShootLaserTimer += gameTime.ElapsedGameTime.Milliseconds;
            // The timer resets to 0 instead of subtracting the interval, so any overshoot is
            // dropped. The interval is read on every check, so a difficulty change affects the
            // volley already being timed.
            if (bossShootLaserTimer >= bossShootLaserMill)
            {
                boss.ShootLasers();
                bossShootLaserTimer = 0;
            }
        }
        private void UpdateBackground(Camera.Camera2D camera)
        {
        }
        private void UpdateEnemies(GameTime gameTime, Camera.Camera2D camera)
        {
            UpdateAsteroids(gameTime);
            if(boss.alive)
                boss.Update(gameTime);
        }
        private void UpdateAsteroids(GameTime gameTime)
        {
            // A dead asteroid is respawned by SetAsteroid instead of being updated, so it does not
            // move on the update that brings it back.
            if (asteroid.alive)
                asteroid.Update(gameTime);
            else
                asteroid.SetAsteroid();
        }
        private void Collisions()
        {
            // Runs first, so an asteroid the bubble starts bouncing can strike the boss in the
            // same pass.
            AsteroidCol();
            //ASTEROID BOSS COL
            if (asteroid.alive && asteroid.bouncing)
            {
                if (asteroid.collisionRect.Intersects(boss.collisionRect))
                {
                    boss.Hit();
                    asteroid.alive = false;
                    // The cast to float avoids integer division. For example, 8 of 11 health gives
                    // 8 / 11 × 500 ≈ 363.6, stored as 363.
                    bossHealthBar.textureImageRect.Width = (int)((float)boss.healthCur / boss.healthMax * bossHealthBarFrameSizeDef.X);
                    if (bossMaxHealth - boss.healthCur >= difficultyCur + difficultyInc)
                    {
                        difficultyCur += difficultyInc;
                        boss.speed.X += bossSpeedXInc;
                        bossShootLaserMill -= laserDifficultyInc;
                    }
                }
            }
            //BOSS DEATH
            if (!boss.alive)
            {
                player.roarPlayer.Stop();
                nextStage = true;
                bossCutSoundPlayer.Play();
            }
            //PLAYER BOSS COLS
            for (int i = 0; i < boss.lasers.Length; i++)
            {
                if (boss.lasers[i].alive)
                {
                    if (player.IntersectPixelRect(boss.lasers[i].LaserColLeft()) || player.IntersectPixelRect(boss.lasers[i].LaserColRight()))
                    {
                        player.roarPlayer.Stop();
                        gameOver = true;
                    }
                }
            }
        }
        /// <summary>
        /// Only a live asteroid that is not already bouncing is deflected, so one asteroid cannot
        /// be bounced twice. Its left X and width feed BounceXPercent.
        /// </summary>
        private void AsteroidCol()
        {
            if (player.bubble.alive)
            {
                if (asteroid.alive && !asteroid.bouncing)
                {
                    if (player.bubble.collisionRect.Intersects(asteroid.collisionRect))
                        asteroid.Bounce(player.BounceXPercent(asteroid.position.X, asteroid.frameSize.X));
                }
            }
        }
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera.Camera2D camera)
        {
            // Matches Update's split: while the cutscene plays, only the teaser image is drawn.
            if (!nextStage)
            {
                DrawBackgroundObjects(gameTime, spriteBatch, camera);
                DrawPlayer(gameTime, spriteBatch, camera);
                DrawEnemies(gameTime, spriteBatch, camera);

            }
            else
            {
                bossTeaser.Draw(gameTime, spriteBatch, camera);
            }
        }
        private void DrawBackgroundObjects(GameTime gameTime, SpriteBatch spriteBatch, Camera.Camera2D camera)
        {
            for (int i = 0; i < stars.Length; i++)
                stars[i].Draw(gameTime, spriteBatch, camera);
        }
        private void DrawPlayer(GameTime gameTime, SpriteBatch spriteBatch, Camera.Camera2D camera)
        {
            player.Draw(gameTime, spriteBatch, camera);
        }
        private void DrawEnemies(GameTime gameTime, SpriteBatch spriteBatch, Camera.Camera2D camera)
        {
            if(asteroid.alive)
                asteroid.Draw(gameTime, spriteBatch, camera);
            // The health bar is shown and hidden together with the boss.
            if (boss.alive)
            {
                boss.Draw(gameTime, spriteBatch, camera);
                bossHealthBar.Draw(gameTime, spriteBatch, camera);
            }
        }
        private void LoadBackgroundObjects()
        {
            starsTex = Game.Content.Load<Texture2D>("Images\\Test\\Star");
            for (int i = 0; i < stars.Length; i++)
            {
                starPos.X = Global_Variables.GENERAL.RND.Next(0, Global_Variables.GENERAL.BOUNDING_VIEWPORT.Width);
                starPos.Y = Global_Variables.GENERAL.RND.Next(0, Global_Variables.GENERAL.BOUNDING_VIEWPORT.Height);
                stars[i] = new ObjectGeneration.Background(starsTex, starPos);
                // Stars 0.01, bar 0.011, boss 0.0111, asteroid 0.012, player 0.5. These values
                // decide stacking only when the SpriteBatch sorts by depth.
                stars[i].layerDepth = 0.01f;
            }
            bossCutTex = Game.Content.Load<Texture2D>("Images\\Stage3\\BossTeaser");
            bossCutSound = Game.Content.Load<SoundEffect>("Audio\\Stage3\\BossRoar");
            // Created once here; Collisions plays it when the boss dies.
            bossCutSoundPlayer = bossCutSound.CreateInstance();

            bossTeaser = new ObjectGeneration.Background(bossCutTex, Vector2.Zero);
        }
        private void LoadPlayer()
        {
            playerTex = Game.Content.Load<Texture2D>("Images\\Stage3\\Player");
            bubbleTex = Game.Content.Load<Texture2D>("Images\\Stage3\\Bubble");
            playerRoar = Game.Content.Load<SoundEffect>("Audio\\Stage3\\Roar");
            player = new Player(playerPos, playerTex, bubbleTex, playerRoar);
            player.layerDepth = 0.5f;
        }
        private void LoadEnemies()
        {            
            asteroidTex = Game.Content.Load<Texture2D>("Images\\Stage3\\Asteroid");            
            asteroid = new Asteroid(asteroidTex);
            asteroid.layerDepth = 0.012f;


            bossTex = Game.Content.Load<Texture2D>("Images\\Stage3\\Boss");
            bossLaserTex = Game.Content.Load<Texture2D>("Images\\Stage3\\Laser");
            boss = new Boss(bossTex, bossLaserTex);
            boss.layerDepth = 0.0111f;
            boss.alive = true;

            bossHealthBarTex = Game.Content.Load<Texture2D>("Images\\Stage4\\HealthBar");
            bossHealthBar = new ObjectGeneration.Background(bossHealthBarTex, bossHealthBarPos);
            // Crops the source to 500×50. Reset and boss hits then narrow the width so the bar
            // shows the boss's remaining health.
            bossHealthBar.textureImageRect.Width = bossHealthBarFrameSizeDef.X;
            bossHealthBar.textureImageRect.Height = bossHealthBarFrameSizeDef.Y;
            bossHealthBar.layerDepth = 0.011f;
        }
    }
}
