/*
 * Runs the final boss stage. LoadContent builds the background, two platforms, the player and the
 * boss, and the owner then drives the stage through the camera and gamepad overloads of Update and
 * Draw. Each update moves the player, advances the boss, counts toward the next boss attack roll
 * and resolves roar hits; hits also speed the boss up and shorten its attack interval. Once the
 * boss dies, nextStage switches both Update and Draw to a timed end monologue, after which
 * gameOver is raised. Player handles stick movement, jumping, falling onto platforms and firing
 * roars from a fixed pool, and Reset restores everything for a replay.
 */
namespace Kolossus_Roar.GameState.Stage4
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Kolossus_Roar.Global_Variables;
    using Kolossus_Roar.ObjectGeneration;
    using Kolossus_Roar.Camera;

    /// <summary>
    /// Update and Draw here take extra parameters, so they overload rather than override the
    /// component methods. The framework's own Update(GameTime) does not reach them, and the owner
    /// has to call them with the camera and pad states.
    /// </summary>
    class Stage4 : DrawableGameComponent
    {
        Background background;
        Texture2D backgroundTex;
        Texture2D platformTex;
        /// <summary>
        /// The platform positions and texture sizes are copied into the player's collision
        /// rectangles when the player is constructed.
        /// </summary>
        Background[] platforms = new Background[2];
        Vector2 platform1Pos = new Vector2(128, 435);
        Vector2 platform2Pos = new Vector2(964, 435);

        Player player;
        Texture2D playerTex;
        Texture2D roarTex;
        SoundEffect roarSound;
        /// <summary>
        /// Y is the floor line the player's feet stand on, not the sprite's top. The top is this
        /// value minus frameSize.Y, for example 635 - 82 = 553.
        /// </summary>
        Vector2 playerPosDefault = new Vector2(900, 635);

        Boss boss;
        Texture2D bossTex;
        Background bossHealthBar;
        Texture2D bossHealthBarTex;

        string endMonologue;

        Vector2 bossPosDef = new Vector2(0, 260);
        /// <summary>
        /// attackTimer counts elapsed milliseconds toward attackMilliseconds, which difficulty
        /// steps lower from attackMillisecondsDef and Reset restores.
        /// </summary>
        int attackTimer = 0;
        int attackMilliseconds = 5000;
        int attackMillisecondsDef = 5000;

        Vector2 bossHealthBarPos = new Vector2(400, 72);
        /// <summary>
        /// Full width of the health bar at full health; the drawn width is scaled from this value.
        /// </summary>
        Point bossHealthBarFrameSizeDef = new Point(500, 50);

        SoundEffect cutVoice;
        public SoundEffectInstance cutVoicePlayer;
        public bool gameOver = false;
        public bool nextStage = false;
        int cutsceneTimer = 0;
        int cutsceneMilliseconds = 15000;

        /// <summary>
        /// Every difficultyInc points of damage taken from bossMaxHealth earn the boss
        /// bossSpeedXInc of extra horizontal speed; difficultyCur marks the damage level already
        /// rewarded.
        /// </summary>
        int bossMaxHealth = 100;
        float bossSpeedXDef = 2f;
        float bossSpeedXInc = 0.75f;
        int difficultyCur = 0;
        int difficultyInc = 5;

        public Stage4(Game game)
            : base(game)
        {
            
        }

        public override void Initialize()
        {
 	        base.Initialize();
        }

        protected override void LoadContent()
        {
            // Order matters: the Player constructor reads the platforms' positions and sizes, so
            // they must exist before LoadPlayer.
            LoadBackgroundObjects();
            LoadPlayer();
            LoadEnemies();
            base.LoadContent();
        }

        /// <summary>
        /// Needs LoadContent to have run, since it writes into the existing boss, player and health
        /// bar. Every roar is marked dead so none carry into the new run.
        /// </summary>
        public void Reset(Camera2D camera)
        {
            boss.speed.X = bossSpeedXDef;
            boss.healthMax = bossMaxHealth;
            difficultyCur = 0;
            attackTimer = 0;
            attackMilliseconds = attackMillisecondsDef;
            camera._position.X = 0;
            gameOver = false;
            nextStage = false;
            cutsceneTimer = 0;
            boss.Reset(bossPosDef);
            bossHealthBar.textureImageRect.Width = bossHealthBarFrameSizeDef.X;

            player.position.X = playerPosDefault.X;
            player.position.Y = playerPosDefault.Y - player.frameSize.Y;
            player.Restart();
            for(int i = 0; i < player.roars.Length; ++i)
                player.roars[i].alive = false;
        }

        public virtual void Update(GameTime gameTime, Camera2D camera, GamePadState state, GamePadState stateOld)
        {
            // While the boss lives, player input and physics run first, then the boss, the attack
            // timer and finally the hit tests, so collisions see this update's positions.
            if (!nextStage)
            {
                player.Update(gameTime, camera, state, stateOld);
                UpdateEnemies(gameTime, camera);

                BossAI(gameTime);
                Collisions();
            }
            // Stage complete
            else
                CutsceneUpdate(gameTime);
        }

        void UpdateEnemies(GameTime gameTime, Camera2D camera)
        {
            boss.Update(gameTime);
        }

        void BossAI(GameTime gameTime)
        {
            // A roll starts only if none is in progress, but the timer resets either way, so an
            // interval that ends mid-roll passes without a new attack. Once the interval reaches
            // 0, this test passes on every update.
            if (attackTimer >= attackMilliseconds)
            {
                if (!boss.attackRoll)
                    boss.StartAttackRoll();
                attackTimer = 0;
            }
            else
                attackTimer += gameTime.ElapsedGameTime.Milliseconds;
        }

        void Collisions()
        {
            // Each live roar that overlaps the boss is consumed and counts as one Hit, and several
            // roars can land in the same update.
            for (int i = 0; i < player.roars.Length; ++i)
            {
                if(player.roars[i].alive && boss.IntersectPixelRect(player.roars[i].collisionRect))
                {
                    player.roars[i].alive = false;
                    boss.Hit();

                    // increase difficulty once per difficulty progression
                    if (bossMaxHealth - boss.healthCur >= difficultyCur + difficultyInc)
                    {
                        // This is an if, so one hit advances at most one step. With 100 health and
                        // steps of 5: when damage reaches 5, difficultyCur becomes 5, speed goes
                        // from 2 to 2.75 and the interval from 5000 to 4000 ms; the next step
                        // needs damage 10. After five steps the interval is clamped at 0.
                        difficultyCur += difficultyInc;
                        boss.speed.X += bossSpeedXInc;
                        if (attackMilliseconds >= 0)
                        {
                            attackMilliseconds -= 1000;
                            if (attackMilliseconds <= 0)
                                attackMilliseconds = 0;
                        }
                    }

                    // The float cast keeps the ratio from truncating to 0 under integer division.
                    // For example, 60 of 100 health gives 0.6 × 500 = 300 pixels.
                    bossHealthBar.textureImageRect.Width = (int)((float)boss.healthCur / boss.healthMax * bossHealthBarFrameSizeDef.X);

                    // Stage Complete
                    if (!boss.alive)
                    {
                        // Setting nextStage hands the next Update and Draw over to the cutscene.
                        nextStage = true;
                        cutVoicePlayer.Play();
                    }
                }
            }

            // Game over
            if (boss.IntersectPixelRect(player.collisionRect))
                gameOver = true;
        }

        /// <summary>
        /// Counts elapsed milliseconds while the monologue shows and raises gameOver after 15000
        /// ms, the same flag that boss contact sets.
        /// </summary>
        void CutsceneUpdate(GameTime gameTime)
        {
            cutsceneTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (cutsceneTimer >= cutsceneMilliseconds)
            {
                gameOver = true;
            }
        }

        /// <summary>
        /// Nothing here calls Begin or End, so the caller must already have begun the sprite batch.
        /// During the cutscene only the monologue is drawn, at x = 220 and half the viewport
        /// height.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            if (!nextStage)
            {
                DrawBackgroundObjects(gameTime, spriteBatch, camera);
                DrawPlayer(gameTime, spriteBatch, camera);
                DrawEnemies(gameTime, spriteBatch, camera);
            }
            // Stage complete
            else
                spriteBatch.DrawString(FONTS.SMALL_ARIAL, endMonologue, new Vector2(220, GENERAL.BOUNDING_VIEWPORT.Height / 2), Color.Red);
        }

        void DrawBackgroundObjects(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            background.Draw(gameTime, spriteBatch, camera);
            for (int i = 0; i < platforms.Length; ++i)
                platforms[i].Draw(gameTime, spriteBatch, camera);
        }

        void DrawPlayer(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            player.Draw(gameTime, spriteBatch, camera);
        }

        void DrawEnemies(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            boss.Draw(gameTime, spriteBatch, camera);
            bossHealthBar.Draw(gameTime, spriteBatch, camera);
        }

        void LoadBackgroundObjects()
        {
            // Background
            backgroundTex = Game.Content.Load<Texture2D>(@"Images\Stage4\Background");
            background = new Background(backgroundTex, Vector2.Zero);
            background.layerDepth = 0.001f;

            // Platforms
            platformTex = Game.Content.Load<Texture2D>(@"Images\Stage4\Platform");
            platforms[0] = new Background(platformTex, platform1Pos);
            // Platforms sit just in front of the background (0.001). The health bar (0.011) and
            // the sprites (0.5) use other depths.
            platforms[0].layerDepth = 0.0011f;
            platforms[1] = new Background(platformTex, platform2Pos);
            platforms[1].layerDepth = 0.0011f;

            // Level 4 monologue
            cutVoice = Game.Content.Load<SoundEffect>(@"Audio\Stage4\CutVoice");
            // Kept as an instance so the voice is one playback object: Collisions starts it, and
            // the public field lets the owner reach it.
            cutVoicePlayer = cutVoice.CreateInstance();
            endMonologue = "And so, with the Tyranasouras Boss Rex Raptor Cyborg Death Machine World Destroyer dead,\n" +
                           "                                                       Kollosus goes on to kick more butt!";
        }

        void LoadPlayer()
        {
            playerTex = Game.Content.Load<Texture2D>(@"Images\Stage4\Player");
            roarTex = Game.Content.Load<Texture2D>(@"Images\Stage4\Roar");
            roarSound = Game.Content.Load<SoundEffect>(@"Audio\Stage4\Roar");
            // The player gets the floor line and the platforms already created. Its Y is derived
            // from the floor line inside the constructor, while its X is set here.
            player = new Player(playerTex, roarTex, playerPosDefault.Y, platforms, roarSound);
            player.layerDepth = 0.5f;
            player.position.X = playerPosDefault.X;
        }

        void LoadEnemies()
        {
            bossTex = Game.Content.Load<Texture2D>(@"Images\Stage4\Boss");
            boss = new Boss(bossTex);
            boss.position = bossPosDef;
            boss.layerDepth = 0.5f;
            boss.healthMax = bossMaxHealth;
            // Health starts full, and both the health bar and the difficulty test measure against
            // bossMaxHealth.
            boss.healthCur = boss.healthMax;
            boss.speed.X = bossSpeedXDef;

            bossHealthBarTex = Game.Content.Load<Texture2D>(@"Images\Stage4\HealthBar");
            bossHealthBar = new Background(bossHealthBarTex, bossHealthBarPos);
            bossHealthBar.textureImageRect.Width = bossHealthBarFrameSizeDef.X;
            // Collisions rescales the width later; the height stays fixed.
            bossHealthBar.textureImageRect.Height = bossHealthBarFrameSizeDef.Y;
            bossHealthBar.layerDepth = 0.011f;

            boss.alive = true;
        }
    }

    /// <summary>
    /// Gamepad-driven character with horizontal stick movement clamped to the viewport bounds, an
    /// A-button jump, gravity falls onto platforms or the floor, and X-button roars drawn from a
    /// fixed pool.
    /// </summary>
    class Player : Sprite
    {
        bool isRight;
        float boundryBottom;

        #region Attacks
        /// <summary>
        /// Fixed pool: a roar is reused once its alive flag is false, and no new roars are created
        /// after construction.
        /// </summary>
        public Roar[] roars = new Roar[100];
        Vector2 roarPosAdj = new Vector2(20, 10);
        #endregion

        /// <summary>
        /// Snapshot of platform bounds taken in the constructor; Jumping and PlatformCollision test
        /// the player's feet against their top edges.
        /// </summary>
        Rectangle[] platformRects;
        /// <summary>
        /// Set once a jump stops rising, either because A was released or because gravity caught up
        /// with the jump speed. Landing tests in Jumping run only while it is set.
        /// </summary>
        bool moveDown;

        #region Audio
        SoundEffect roarSound;
        #endregion

        #region Animation
        Vector2 speedDefault = new Vector2(4, 0);

        int millisecondsPerFrameDefault = 300;

        Point frameSizeDefault = new Point(60, 82);
        Point sheetSizeDefault = new Point(2, 2);

        Point startFrameIdle = new Point(0, 0);
        Point endFrameIdle = new Point(0, 0);
        Point startFrameMove = new Point(0, 1);
        Point endFrameMove = new Point(1, 1);
        Point startFrameShoot = new Point(2, 1);
        Point endFrameShoot = new Point(0, 2);
        #endregion

        #region Jump
        bool jumping = false;
        /// <summary>
        /// The rise per update is jumpSpeedInit minus a gravity that grows by gravityInc, 7 - 0.1n,
        /// so with A held it lasts roughly 70 updates.
        /// </summary>
        float jumpSpeedInit = 7f;
        float gravityCur = 0f;
        float gravityInc = 0.1f;
        #endregion

        #region Fall
        bool onPlatform = false;
        bool falling = false;
        #endregion

        public Player(Texture2D inpTex, Texture2D inpTexRoar, float inpBoundryBottom, Background[] inpPlatforms, SoundEffect inpRoarSound)
            : base(inpTex)
        {
            // Set animation variables
            millisecondsPerFrame = millisecondsPerFrameDefault;
            frameSize = frameSizeDefault;
            sheetSize = sheetSizeDefault;
            startFrame = startFrameIdle;
            currentFrame = startFrame;
            endFrame = endFrameIdle;

            // Set position and boundry
            boundryBottom = inpBoundryBottom;
            position.Y = inpBoundryBottom - frameSize.Y;

            // Platform collider
            platformRects = new Rectangle[inpPlatforms.Length];
            for (int i = 0; i < inpPlatforms.Length; ++i)
            {
                platformRects[i].X = (int)inpPlatforms[i].position.X;
                platformRects[i].Y = (int)inpPlatforms[i].position.Y;
                platformRects[i].Width = inpPlatforms[i].textureImageRect.Width;
                platformRects[i].Height = inpPlatforms[i].textureImageRect.Height;
            }

            // Audio
            roarSound = inpRoarSound;

            // Other
            speed = speedDefault;
            for (int i = 0; i < roars.Length; ++i)
            {
                roars[i] = new Roar(inpTexRoar);
                roars[i].layerDepth = 0.02f;
            }
            // false pairs with SpriteEffects.None, the unmirrored left-facing look that Movement
            // uses for leftward motion.
            isRight = false;
        }

        public void Restart()
        {
            // A fall cut short by the end of a run must not carry into the next one.
            falling = false;
            gravityCur = 0f;
        }

        /// <summary>
        /// Movement and jump physics run first, and existing roars advance before a new one is
        /// fired. X is then clamped, and platform support is checked on the moved position before
        /// UpdateLoop.
        /// </summary>
        public void Update(GameTime gameTime, Camera2D camera, GamePadState state, GamePadState stateOld)
        {
            Movement(state, stateOld);
            UpdateRoars(gameTime);
            Attack(state, stateOld);
            OutOfBounds();
            PlatformCollision();
            UpdateLoop(gameTime);
        }

        void Movement(GamePadState state, GamePadState stateOld)
        {
            // Right
            if (state.ThumbSticks.Left.X > 0.2)
            {
                position.X += speed.X;
                if (!isRight)
                {
                    isRight = true;
                    spriteEffect = SpriteEffects.FlipHorizontally;
                }
                // The animation range is reassigned only when it changes, so holding the stick
                // does not restart the cycle on every update.
                if (startFrame != startFrameMove)
                {
                    startFrame = startFrameMove;
                    currentFrame = startFrame;
                    endFrame = endFrameMove;
                }
            }
            // Left
            else if (state.ThumbSticks.Left.X < -0.2)
            {
                position.X -= speed.X;
                if (isRight)
                {
                    isRight = false;
                    spriteEffect = SpriteEffects.None;
                }
                if (startFrame != startFrameMove)
                {
                    startFrame = startFrameMove;
                    currentFrame = startFrame;
                    endFrame = endFrameMove;
                }
            }
            // Idle
            else
            {
                if (startFrame != startFrameIdle)
                {
                    startFrame = startFrameIdle;
                    currentFrame = startFrame;
                    endFrame = endFrameIdle;
                }
            }

            // Jumping
            if (state.Buttons.A == ButtonState.Pressed && !falling)
            {
                // set inital speed
                if (!jumping)
                {
                    moveDown = false;
                    jumping = true;
                }

                // Set upward speed
                if (!moveDown)
                    speed.Y = jumpSpeedInit;
            }
            else if (jumping && !moveDown)
            {
                speed.Y = gravityCur;
                moveDown = true;
            }

            if (jumping)
                Jumping();
        }

        void Jumping()
        {
            #region Jump state
            position.Y -= (speed.Y - gravityCur);
            gravityCur += gravityInc;

            // Past this point speed.Y - gravityCur is negative, so the player moves down with
            // growing speed.
            if (speed.Y <= gravityCur)
                moveDown = true;
            #endregion

            #region Platform jump collision
            for (int i = 0; i < platformRects.Length; ++i)
            {
                // The player lands only while descending, with horizontal overlap and feet within
                // ±gravityCur of the platform top, a window that widens as the fall speeds up.
                // gravityCur is not cleared here; PlatformCollision clears it later in the same
                // update.
                if (position.X + frameSize.X >= platformRects[i].X && position.X <= platformRects[i].X + platformRects[i].Width &&
                    position.Y + frameSize.Y - gravityCur <= platformRects[i].Y && position.Y + frameSize.Y + gravityCur >= platformRects[i].Y && moveDown == true)
                {
                    jumping = false;
                    position.Y = platformRects[i].Y - frameSize.Y;
                }
            }
            #endregion

            #region Floor
            // The floor clears gravity at once and snaps the feet to boundryBottom.
            if (position.Y + frameSize.Y >= boundryBottom)
            {
                gravityCur = 0f;
                position.Y = boundryBottom - frameSize.Y;
                moveDown = true;
                jumping = false;
            }
            #endregion
        }

        void UpdateRoars(GameTime gameTime)
        {
            for (int i = 0; i < roars.Length; ++i)
            {
                if (roars[i].alive)
                    roars[i].Update(gameTime);
            }
        }

        void Attack(GamePadState state, GamePadState stateOld)
        {
            // Fires only on the press edge, so holding X fires once. The first dead roar is used;
            // if all 100 are alive, nothing fires and no sound plays.
            if (state.Buttons.X == ButtonState.Pressed && stateOld.Buttons.X != ButtonState.Pressed)
            {
                for (int i = 0; i < roars.Length; ++i)
                {
                    if (!roars[i].alive)
                    {
                        roars[i].Set(position, roarPosAdj, isRight);
                        roarSound.Play();
                        break;
                    }
                }
            }
        }

        void OutOfBounds()
        {
            // Clamps X between BOUNDING_VIEWPORT_20P.X and that rectangle's Width minus the sprite
            // width.
            if (position.X + frameSize.X >= GENERAL.BOUNDING_VIEWPORT_20P.Width)
                position.X = GENERAL.BOUNDING_VIEWPORT_20P.Width - frameSize.X;
            else if (position.X <= GENERAL.BOUNDING_VIEWPORT_20P.X)
                position.X = GENERAL.BOUNDING_VIEWPORT_20P.X;
        }

        void PlatformCollision()
        {
            // Runs only when not in a jump and above the floor. If the feet are outside every
            // platform top, for example after walking off an edge, Fall takes over; the same
            // tolerance test ends a fall on a platform.
            if (moveDown && !jumping && position.Y + frameSize.Y < boundryBottom)
            {
                onPlatform = false;
                for (int i = 0; i < platformRects.Length; ++i)
                {
                    if (position.X + frameSize.X >= platformRects[i].X && position.X <= platformRects[i].X + platformRects[i].Width &&
                        position.Y + frameSize.Y - gravityCur <= platformRects[i].Y && position.Y + frameSize.Y + gravityCur >= platformRects[i].Y)
                        onPlatform = true;
                }
                if (!onPlatform)
                    Fall();
                else
                {
                    gravityCur = 0f;
                    falling = false;
                }
            }
        }

        /// <summary>
        /// Moves down by gravityCur, which grows by gravityInc each update (0, 0.1, 0.2 and so on).
        /// While falling is set, jumping is blocked until the floor or a platform stops the fall.
        /// </summary>
        void Fall()
        {
            falling = true;

            position.Y -= -gravityCur;
            gravityCur += gravityInc;

            if (position.Y + frameSize.Y >= boundryBottom)
            {
                falling = false;
                gravityCur = 0f;
                position.Y = boundryBottom - frameSize.Y;
            }
        }

        /// <summary>
        /// Roars are drawn before the player's own sprite.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            for (int i = 0; i < roars.Length; ++i)
            {
                if (roars[i].alive)
                    roars[i].Draw(gameTime, spriteBatch, camera);
            }
            base.Draw(gameTime, spriteBatch, camera);
        }
    }
}
