/*
 * Runs a one-minute side-scrolling stage. Each Update advances a timer, recycles stars, updates
 * the player and keeps pools of asteroids, rocket ships and UFOs filled up to caps that rise every
 * eight seconds. It then tests every live enemy against the player's body and head and scrolls the
 * camera right by a fixed step. When the timer expires, the stage switches to a cutscene in which
 * one backdrop grows while the other shrinks, and Draw follows the same split. LoadContent must
 * run before Reset, Update or Draw, because it creates every object they use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Global_Variables; 
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Camera;


namespace Kolossus_Roar.GameState.Stage2
{
    /// <summary>
    /// The Update and Draw methods below take extra parameters and do not override the component's
    /// own Update(GameTime) and Draw(GameTime), so the holder of this stage has to call them
    /// directly.
    /// </summary>
    class Stage2 : DrawableGameComponent
    {
        //VARIABLES

        //display texture
        Texture2D starsTex;

        //display variable
        public bool gameOver = false;
        /// <summary>
        /// nextStage switches Update and Draw from gameplay to the closing cutscene. gameOver is
        /// public and is raised both by any collision and when the cutscene ends.
        /// </summary>
        public bool nextStage = false;
        /// <summary>
        /// Pixels the camera scrolls per Update call; the same value is handed to every enemy as
        /// its base horizontal speed.
        /// </summary>
        float cameraSpeedX = 5;
        /// <summary>
        /// Stage length in milliseconds: 1 * 1000 * 60 = 60000.
        /// </summary>
        int stageMilliseconds = (1 * 1000) * 60;//1 minute 
        int stageTimer = 0;

        //display string objects
        //timer strings
        Vector2 timeLeftStrPos = new Vector2(100, 72);
        string timeLeftStr = "Time Left:";

        Vector2 timeLeftNumPos = new Vector2(200, 72);
        /// <summary>
        /// Rebuilt on every StageTimer call as the seconds remaining; for example, a stageTimer of
        /// 12345 gives (60000 - 12345) / 1000 = 47.655.
        /// </summary>
        string timeLeftNum = "";

        //display background objects
        Background[] stars = new Background[200];
        /// <summary>
        /// Scratch vector reused when placing and recycling stars.
        /// </summary>
        Vector2 starPos;

        Background alienWorld;
        Texture2D alienWorldTex;
        /// <summary>
        /// Each backdrop's scale changes by a step that itself grows by the increment on every
        /// cutscene update, so the change accelerates.
        /// </summary>
        float alienWorldScaleStep = 0;
        float alienWorldScaleInc = 0.0002f;

        Background kollossusBack;
        Texture2D kollossusBackTex;
        float kollosusScaleStep = 0;
        float kollosusScaleInc = 0.00002f;

        /// <summary>
        /// Once cutsceneTimer reaches 5500 ms, UpdateWorld raises gameOver.
        /// </summary>
        int cutsceneTimer = 0;
        int cutsceneMilliseconds = 5500;

        //display Player
        Player player;
        Vector2 playerPos = new Vector2(700, 300);

        //Sound Effects
        SoundEffect playerRoarSound;

        //Textures
        Texture2D playerRoarTex, playerBodyTex, playerHeadTex;
        Texture2D tracer1Tex, tracer2Tex, tracer3Tex;

        //random number
        Vector2 posRnd = new Vector2(0, 0);

        //enemies
        //asteroid
        Asteroid[] asteroids = new Asteroid[20];
        /// <summary>
        /// The Count fields are scratch tallies of live enemies that are rebuilt and then zeroed
        /// inside each UpdateEnemies call; the MaxCount fields are the spawn caps.
        /// </summary>
        int asteroidCount = 0, asteroidMaxCount = 1;
        Texture2D asteroidTex;

        //Rocket Ship
        RocketShip[] rocketShips = new RocketShip[20];
        int rocketShipCount = 0, rocketShipMaxCount = 1;
        Texture2D rocketShipTex;

        //UFO
        UFO[] uFOs = new UFO[20];
        int uFOCount = 0, uFOMaxCount = 1;
        Texture2D uFOTex;

        //difficulty
        int difficultyIncMill = 8000;
        /// <summary>
        /// Every 8000 ms of stage time the caps rise by spawnedDifficultyInc. difficultyCur holds
        /// the last threshold passed, so each cap equals difficultyCur / 8000 and reaches at most 7
        /// before 60000 ms, below the 20-slot pools.
        /// </summary>
        int difficultyCur = 0;
        int spawnedDifficultyInc = 1;


        //METHODS
        public Stage2(Game game)
            : base(game)
        {

        }
        public override void Initialize()
        {
            base.Initialize();
        }
        //load resources
        protected override void LoadContent()
        {
            LoadBackgroundObjects();
            LoadPlayer();
            LoadEnemies();

            base.LoadContent();
        }

        //resets the gameplay
        public void Reset(Camera2D camera)
        {
            // This relies on LoadContent having already created every object touched here. It puts
            // the camera back at X 0 and clears both timers and both flags, so Update takes the
            // gameplay branch again.
            camera._position.X = 0;
            stageTimer = 0;
            cutsceneTimer = 0;
            gameOver = false;
            nextStage = false;

            // This undoes the cutscene scaling and moves both backdrops back to the viewport
            // centre, removing the camera offset that StageTimer added.
            kollossusBack.scale = 1;
            alienWorld.scale = 1;

            kollosusScaleStep = 0;
            alienWorldScaleStep = 0;

            alienWorld.position = new Vector2(GENERAL.BOUNDING_VIEWPORT.Width / 2, GENERAL.BOUNDING_VIEWPORT.Height / 2);
            kollossusBack.position = new Vector2(GENERAL.BOUNDING_VIEWPORT.Width / 2, GENERAL.BOUNDING_VIEWPORT.Height / 2);

            player.position = playerPos;
            difficultyCur = 0;

            player.Reset();

            // With difficultyCur at 0, each cap is 0 / 8000 * 1 = 0, so no enemies spawn until the
            // first 8000 ms threshold.
            asteroidMaxCount = (difficultyCur / difficultyIncMill) * spawnedDifficultyInc;
            rocketShipMaxCount = (difficultyCur / difficultyIncMill) * spawnedDifficultyInc;
            uFOMaxCount = (difficultyCur / difficultyIncMill) * spawnedDifficultyInc;
            player.Restart();

            // Every pooled enemy is marked dead, so the spawn loops can reuse every slot.
            for (int i = 0; i < asteroids.Length; i++) asteroids[i].alive = false;
            for (int i = 0; i < rocketShips.Length; i++) rocketShips[i].alive = false;
            for (int i = 0; i < uFOs.Length; i++) uFOs[i].alive = false;

            // The stars are scattered across the first screen again to match the camera's restored
            // start.
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].position.X = GENERAL.RND.Next(0, GENERAL.BOUNDING_VIEWPORT.Width);
                stars[i].position.Y = GENERAL.RND.Next(0, GENERAL.BOUNDING_VIEWPORT.Height);
            }
        }

        //used to update the player and camera
        public virtual void Update(GameTime gameTime, Camera2D camera, GamePadState state, GamePadState stateOld)
        {
            // The timer runs first so an expiring stage is caught. Background, player, enemies and
            // collisions follow, and the camera scrolls last, so everything before it uses the
            // camera position from before this update's scroll.
            if (nextStage == false)
            {
                StageTimer(gameTime, camera);

                UpdateBackground(camera);

                player.Update(gameTime, camera, state, stateOld);

                UpdateEnemies(gameTime, camera);

                Collisions();

                UpdateCamera(camera);
            }
            else
            {
                // After the stage ends, only the cutscene advances; the player, enemies and camera
                // no longer update.
                UpdateWorld(gameTime);
            }
        }

        //counts how long a stage is
        void StageTimer(GameTime gameTime, Camera2D camera)
        {
            // Frame time is accumulated in whole milliseconds.
            stageTimer += gameTime.ElapsedGameTime.Milliseconds;

            //timer
            if (stageTimer < stageMilliseconds)
            {
                //increases difficulty
                if (stageTimer >= difficultyCur + difficultyIncMill)
                {
                    // At most one threshold is passed per call. For example, with difficultyCur at
                    // 8000, a stageTimer of 16010 passes 16000, so difficultyCur becomes 16000 and
                    // each cap becomes 16000 / 8000 * 1 = 2.
                    difficultyCur +=difficultyIncMill;
                    asteroidMaxCount = (difficultyCur / difficultyIncMill) * spawnedDifficultyInc;
                    rocketShipMaxCount = (difficultyCur / difficultyIncMill) * spawnedDifficultyInc;
                    uFOMaxCount = (difficultyCur / difficultyIncMill) * spawnedDifficultyInc;
                }
            }
            else
            {//opens destination stage
                // This runs only once, because from the next call Update takes the cutscene branch
                // and StageTimer is no longer called. Both backdrops are shifted by the distance
                // the camera has scrolled, so they sit at the viewport centre plus that distance.
                nextStage = true;

                alienWorld.position.X += camera._position.X;
                kollossusBack.position.X += camera._position.X;
            }

            // Dividing by a double keeps the fraction of a second in the displayed text.
            timeLeftNum = ((stageMilliseconds - stageTimer) / 1000d).ToString();
        }

        //updates destination stage
        void UpdateWorld(GameTime gameTime)
        {
            // The cutscene accumulates milliseconds the same way StageTimer does.
            cutsceneTimer += gameTime.ElapsedGameTime.Milliseconds;

            //timer
            if (cutsceneTimer < cutsceneMilliseconds)
            {//does nothing
            }
            else
            {
                // gameOver is raised on every update after 5500 ms, while the scaling below keeps
                // running.
                gameOver = true;
            }

            // alienWorld grows by 0, 0.0002, 0.0004 and so on per update, so after 100 updates its
            // scale is 1 + 0.0002 × 4950 = 1.99.
            alienWorld.scale += alienWorldScaleStep;
            alienWorldScaleStep += alienWorldScaleInc;

            // kollossusBack shrinks ten times more slowly and reaches zero after about 317
            // updates, since 0.00002 × n(n-1)/2 = 1. The test runs before the subtraction, so the
            // scale can dip below zero for one update before it is pinned at 0.
            if (kollossusBack.scale <= 0)
                kollossusBack.scale = 0;
            else
            {
                kollossusBack.scale -= kollosusScaleStep;
                kollosusScaleStep += kollosusScaleInc;
            }
        }

        //recycles background
        void UpdateBackground(Camera2D camera)
        {
            // Stars never move; the camera passes them. Any star at or behind the camera's X is
            // moved to a random X between camera X plus the viewport width and 200 pixels further,
            // at a random height, so 200 objects cover the whole run.
            for (int i = 0; i < stars.Length; i++)
            {
                if (stars[i].position.X <= camera._position.X)
                {
                    starPos.X = GENERAL.RND.Next((int)camera._position.X + GENERAL.BOUNDING_VIEWPORT.Width, (int)camera._position.X + GENERAL.BOUNDING_VIEWPORT.Width + 200);
                    starPos.Y = GENERAL.RND.Next(0, GENERAL.BOUNDING_VIEWPORT.Height);
                    stars[i].position = starPos;
                }
            }
        }

        //updates the enemies
        void UpdateEnemies(GameTime gameTime, Camera2D camera)
        {
            //asteroid
            for (int i = 0; i < asteroids.Length; i++)
            {
                // The first pass counts live asteroids and updates them.
                if (asteroids[i].alive == true)
                {
                    asteroidCount++;
                    asteroids[i].Update(gameTime);
                }
            }

            // The second pass revives the first dead slot on each loop until the count meets the
            // cap. New asteroids start at the camera's X and are not updated until the next call.
            while (asteroidCount < asteroidMaxCount)
            {
                for (int i = 0; i < asteroids.Length; i++)
                {
                    if (asteroids[i].alive == false)
                    {
                        asteroidCount++;

                        asteroids[i].SetAsteroid(camera._position.X, cameraSpeedX);
                        break;
                    }
                }
            }

            // The tally is zeroed so the next call counts from scratch.
            asteroidCount = 0;

            //Rocket Ship
            for (int i = 0; i < rocketShips.Length; i++)
            {
                if (rocketShips[i].alive == true)
                {
                    rocketShipCount++;
                    rocketShips[i].Update(gameTime);
                }
            }

            // Rocket ships go through the same two passes and receive the camera X and the scroll
            // speed when spawned.
            while (rocketShipCount < rocketShipMaxCount)
            {
                for (int i = 0; i < rocketShips.Length; i++)
                {
                    if (rocketShips[i].alive == false)
                    {
                        rocketShipCount++;

                        rocketShips[i].SetRocketShip(camera._position.X, cameraSpeedX);
                        break;
                    }
                }
            }

            rocketShipCount = 0;

            //UFO
            for (int i = 0; i < uFOs.Length; i++)
            {
                // UFOs also receive the camera in Update, but only the camera X when spawned.
                if (uFOs[i].alive == true)
                {
                    uFOCount++;
                    uFOs[i].Update(gameTime, camera);
                }
            }

            while (uFOCount < uFOMaxCount)
            {
                for (int i = 0; i < uFOs.Length; i++)
                {
                    if (uFOs[i].alive == false)
                    {
                        uFOCount++;

                        uFOs[i].SetUFO(camera._position.X);
                        break;
                    }
                }
            }

            // The UFO tally is zeroed here as well, so every count starts fresh next call.
            uFOCount = 0;
        }

        //check all collisions
        void Collisions()
        {
            //asteroid
            for (int i = 0; i < asteroids.Length; i++)
            {
                // Any live enemy that touches the player's body, or failing that the rectangle
                // from GetHead, raises gameOver. Enemies stay alive and the scan goes on, so
                // several hits in one frame have the same effect as one.
                if (asteroids[i].alive == true)
                {
                    //player
                    if (asteroids[i].collisionRect.Intersects(player.collisionRect) == true)
                    {
                        gameOver = true;
                    }
                    //head
                    else if (asteroids[i].collisionRect.Intersects(player.GetHead()) == true)
                    {
                        gameOver = true;
                    }
                }
            }

            //Rocket Ship
            for (int i = 0; i < rocketShips.Length; i++)
            {
                if (rocketShips[i].alive == true)
                {
                    //player
                    if (rocketShips[i].collisionRect.Intersects(player.collisionRect) == true)
                    {
                        gameOver = true;
                    }
                    //head
                    else if (rocketShips[i].collisionRect.Intersects(player.GetHead()) == true)
                    {
                        gameOver = true;
                    }
                }
            }

            //UFO
            for (int i = 0; i < uFOs.Length; i++)
            {
                if (uFOs[i].alive == true)
                {
                    //player
                    if (uFOs[i].collisionRect.Intersects(player.collisionRect) == true)
                    {
                        gameOver = true;
                    }
                    //head
                    else if (uFOs[i].collisionRect.Intersects(player.GetHead()) == true)
                    {
                        gameOver = true;
                    }
                }
            }
        }

        //moves camera
        void UpdateCamera(Camera2D camera)
        {
            // The camera moves a fixed step per call that is not scaled by elapsed time.
            camera._position.X += cameraSpeedX;
        }

        //Draws all sprites and objects to the screen
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            // Drawing follows the same nextStage split as Update.
            if (nextStage == false)
            {
                DrawBackgroundObjects(gameTime, spriteBatch, camera);
                DrawPlayer(gameTime, spriteBatch, camera);
                DrawEnemies(gameTime, spriteBatch, camera);
            }
            else
            {
                DrawWorld(gameTime, spriteBatch, camera);
            }
        }

        //draws destination stage
        void DrawWorld(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            // During the cutscene only the two backdrops are drawn; the stars, countdown, player
            // and enemies are not.
            alienWorld.Draw(gameTime, spriteBatch, camera);
            kollossusBack.Draw(gameTime, spriteBatch, camera);
        }

        //draw background objects
        void DrawBackgroundObjects(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            for (int i = 0; i < stars.Length; i++)
                stars[i].Draw(gameTime, spriteBatch, camera);

            // The label and the value are separate strings drawn at fixed positions 100 pixels
            // apart on the same row.
            spriteBatch.DrawString(FONTS.SMALL_ARIAL, timeLeftStr, timeLeftStrPos, Color.Red);
            spriteBatch.DrawString(FONTS.SMALL_ARIAL, timeLeftNum, timeLeftNumPos, Color.Red);
        }

        //draw player
        void DrawPlayer(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            player.Draw(gameTime, spriteBatch, camera);
        }

        //drows enemies
        void DrawEnemies(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            //asteroid
            for (int i = 0; i < asteroids.Length; i++)
            {
                // Only live pool slots are drawn.
                if (asteroids[i].alive == true)
                    asteroids[i].Draw(gameTime, spriteBatch, camera);
            }
            //Rocket Ship
            for (int i = 0; i < rocketShips.Length; i++)
            {
                if (rocketShips[i].alive == true)
                    rocketShips[i].Draw(gameTime, spriteBatch, camera);
            }
            //UFO
            for (int i = 0; i < uFOs.Length; i++)
            {
                if (uFOs[i].alive == true)
                    uFOs[i].Draw(gameTime, spriteBatch, camera);
            }
        }

        //loads background textures and sets their data
        void LoadBackgroundObjects()
        {
            //stars
            starsTex = Game.Content.Load<Texture2D>("Images\\Test\\Star");

            // The 200 stars are placed at random within the first screen, all sharing one texture.
            for (int i = 0; i < stars.Length; i++)
            {
                starPos.X = GENERAL.RND.Next(0, GENERAL.BOUNDING_VIEWPORT.Width);
                starPos.Y = GENERAL.RND.Next(0, GENERAL.BOUNDING_VIEWPORT.Height);

                stars[i] = new Background(starsTex, starPos);
                stars[i].layerDepth = 0.01f;
            }

            //alien world
            alienWorldTex = Game.Content.Load<Texture2D>("Images\\Stage2\\AlienWorld");
            
            // Both backdrops start at the viewport centre with their origin at the texture centre,
            // the same centred position that Reset restores.
            alienWorld = new Background(alienWorldTex, new Vector2(GENERAL.BOUNDING_VIEWPORT.Width / 2, GENERAL.BOUNDING_VIEWPORT.Height / 2));

            alienWorld.origin.X = alienWorld.textureImage.Width / 2;
            alienWorld.origin.Y = alienWorld.textureImage.Height / 2;

            alienWorld.layerDepth = 0.70f;

            //kollossus back
            kollossusBackTex = Game.Content.Load<Texture2D>("Images\\Stage2\\KollosusBack");

            kollossusBack = new Background(kollossusBackTex, new Vector2(GENERAL.BOUNDING_VIEWPORT.Width / 2, GENERAL.BOUNDING_VIEWPORT.Height / 2));

            kollossusBack.origin.X = kollossusBack.textureImage.Width / 2;
            kollossusBack.origin.Y = kollossusBack.textureImage.Height / 2;

            kollossusBack.layerDepth = 0.71f;
        }

        //loads all needed for the player
        void LoadPlayer()
        {
            //textures
            playerBodyTex = Game.Content.Load<Texture2D>("Images\\Player\\Body");
            //sounds
            playerRoarSound = Game.Content.Load<SoundEffect>("Audio\\Stage2\\Boost");

            playerHeadTex = Game.Content.Load<Texture2D>("Images\\Player\\Head");
            
            tracer1Tex = Game.Content.Load<Texture2D>("Images\\Player\\Trace1");
            tracer2Tex = Game.Content.Load<Texture2D>("Images\\Player\\Trace2");
            tracer3Tex = Game.Content.Load<Texture2D>("Images\\Player\\Trace3");

            // The player is built once here; Reset later only repositions and resets it.
            player = new Player(
                playerPos,
                playerRoarSound,
                playerBodyTex,
                playerHeadTex,
                tracer1Tex,
                tracer2Tex,
                tracer3Tex);

            player.layerDepth = 0.5f;
        }

        //loads all enemies
        void LoadEnemies()
        {
            //asteroid
            asteroidTex = Game.Content.Load<Texture2D>("Images\\Stage2\\Asteroid");
            // Each pool is filled with 20 objects up front that share one texture, so spawning
            // later only revives slots.
            for (int i = 0; i < asteroids.Length; i++)
            {
                asteroids[i] = new Asteroid(asteroidTex);
                asteroids[i].layerDepth = 0.2f;
            }

            //Rocket Ship
            rocketShipTex = Game.Content.Load<Texture2D>("Images\\Stage2\\RocketShip");
            // The loop bound is asteroids.Length, which fills rocketShips and uFOs only while all
            // three arrays keep 20 slots.
            for (int i = 0; i < asteroids.Length; i++)
            {
                // Rocket ships and UFOs also receive the scroll speed when constructed.
                rocketShips[i] = new RocketShip(rocketShipTex, cameraSpeedX);
                rocketShips[i].layerDepth = 0.21f;
            }

            //UFO
            uFOTex = Game.Content.Load<Texture2D>("Images\\Stage2\\UFO");
            for (int i = 0; i < asteroids.Length; i++)
            {
                uFOs[i] = new UFO(uFOTex, cameraSpeedX);
                uFOs[i].layerDepth = 0.22f;
            }
        }
    }
}
