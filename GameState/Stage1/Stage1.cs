/*
 * Runs one playable stage. LoadContent builds the background objects, the player, a pool of 200
 * walker enemies and the cutscene sprites. Each play update drifts the clouds, spawns timed waves
 * from dead pool slots, moves the player and walkers, resolves roar hits and contact, and sorts
 * every sprite by shadow Y to set draw depths. When the final wave is cleared, nextStage switches
 * Update and Draw to a cutscene that ends by setting gameOver. Reset, Update and Draw all use
 * objects made in LoadContent, so they need it to have run first.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Camera;
using Kolossus_Roar.Characters;
using Kolossus_Roar.Enemies;
using Kolossus_Roar.Global_Variables;
using Kolossus_Roar.ObjectGeneration;

namespace Kolossus_Roar.GameState.Stage1
{
    class Stage1 : DrawableGameComponent
    {
        #region Declarations

        //Backgrounds
        private Background background;
        private Background background2;
        private Texture2D backgroundTex;
        private Texture2D backgroundTex2;

        /// <summary>
        /// Top of the walkable strip. It is passed to the Player and Walker constructors, sets the
        /// player's start Y, and is the lowest Y at which walkers spawn on the left and right
        /// edges.
        /// </summary>
        private int floorPosY = 380;

        //Shadows
        Texture2D shadowTex;

        //UI
        string waveStr;
        Vector2 waveStrPos = new Vector2(100, 72);

        //Player variables
        Player player;
        Texture2D playerTex;
        SoundEffect playerRoarSound;
        Texture2D playerRoarTex;

        //Enemy variables
        Walker[] walkers = new Walker[200];
        Texture2D walker1Tex;
        Texture2D walker2Tex;
        /// <summary>
        /// Scratch vector reused by RndEnemyPos. Vector2 is a struct, so each caller gets its own
        /// copy of the returned value.
        /// </summary>
        Vector2 posRnd = new Vector2(0, 0);
        int walkerCount, rndSide;
        SoundEffect walkerExplosion;

        //Sorting variables
        LinkedList<Sprite.Node> sortSprites = new LinkedList<Sprite.Node>();

        /// <summary>
        /// Cursors used only inside SortGnome; they are kept as fields and hold no meaning between
        /// calls.
        /// </summary>
        LinkedListNode<Sprite.Node> sortSpriteNode;
        LinkedListNode<Sprite.Node> sortSpriteNodePrevious;
        LinkedListNode<Sprite.Node> sortSpriteNodeLast;

        /// <summary>
        /// Depth handed to each sorted node grows by the increment. With the player plus 200
        /// walkers the depths run from 0.001 to 0.201.
        /// </summary>
        float nodeLayerDepth = 0.0f;
        float nodeLayerDepthInc = 0.001f;

        //Clounds
        Texture2D cloudTex;
        Background[] clouds = new Background[10];
        Vector2 cloudPos;

        //Planet
        Background planet;
        Texture2D planetTex;
        /// <summary>
        /// The cutscene shrinks the planet by a step that itself grows by planetScaleInc every
        /// update, so the shrink speeds up: 0, then 0.0001, then 0.0002, and so on.
        /// </summary>
        float planetScaleStep = 0;
        float planetScaleInc = 0.0001f;
        //KollossusFront
        Sprite kollossusFront;
        Texture2D kollossusFrontTex;
        /// <summary>
        /// Same growing-step scheme as the planet, but it raises the scale instead of lowering it.
        /// </summary>
        float kollosusScaleStep = 0;
        float kollosusScaleInc = 0.000015f;
        Point kollosusFrontSheetSize = new Point(1, 0);
        Point kollosusFrontFrameSize = new Point(395, 498);
        int kollosusMillSecPerFrame = 300;
        //KollRoar
        SoundEffect kolRoar;
        /// <summary>
        /// Collisions plays this instance once, on the update that sets nextStage. After that,
        /// Collisions no longer runs.
        /// </summary>
        public SoundEffectInstance kolRoarPlayer;

        //Gameover Manager
        public bool gameOver = false;
        /// <summary>
        /// nextStage selects the cutscene branch in Update and Draw. gameOver is raised either by
        /// walker contact or when the cutscene timer reaches cutsceneMilliseconds.
        /// </summary>
        public bool nextStage = false;
        int cutsceneTimer = 0, cutsceneMilliseconds = 6000;

        //Difficulty
        int difficultyIncMill = 5000;
        /// <summary>
        /// difficultyCur advances in 5000 ms steps up to 30000. That gives six timed waves after
        /// the opening ten walkers, and the HUD shows the total as 7.
        /// </summary>
        int difficultyCur = 0, difficultyTimer = 0, difficultyMilMax = 30000;
        int spawnedCount, spawnTotal;
        /// <summary>
        /// Walkers per difficulty level. Wave k revives 3*k walkers, so waves 1 to 6 ask for 3, 6,
        /// 9, 12, 15 and 18, or 63 in all.
        /// </summary>
        int spawnedDifficultyInc = 3;
        #endregion

        public Stage1(Game game) : base(game)
        {
        
        }

        public override void Initialize()
        {
            // On a DrawableGameComponent, base.Initialize is what calls LoadContent.
            base.Initialize();
        }

        /// <summary>
        /// Order matters here. shadowTex must exist before the player and walkers are built, and
        /// the backgrounds must load before LoadPlayer, which reads background.textureImage.Height.
        /// </summary>
        protected override void LoadContent()
        {
            //Shadows
            shadowTex = Game.Content.Load<Texture2D>("Images\\Test\\Shadow");

            //BackGround Objects
            LoadBackgroundObjects();

            //Player
            LoadPlayer();

            //Enemies
            LoadEnemies();

            base.LoadContent();
        }

        /// <summary>
        /// Puts the stage back to its opening state for another run, reusing the loaded objects and
        /// the existing sort list.
        /// </summary>
        public void Reset(Camera2D camera)
        {
            camera._position.X = 0;

            cutsceneTimer = 0;

            nextStage = false;
            gameOver = false;

            // Restores the cutscene values, so a second clear replays the same shrink and grow
            // curves from the start.
            kollossusFront.scale = 0;
            planet.scale = 8;
            kollosusScaleStep = 0;
            planetScaleStep = 0;

            difficultyTimer = 0;
            difficultyCur = 0;

            player.Reset();
            // Same start position as in LoadPlayer.
            player.position = new Vector2(GENERAL.BOUNDING_VIEWPORT_20P.Width / 2, floorPosY + (background.textureImage.Height / 2) - playerTex.Height / 2);

            // Every pool slot is marked dead first, so only the ten re-seeded below start the run.
            // Even slots use walker1Tex and odd slots use walker2Tex, as in LoadEnemies.
            for (int i = 0; i < walkers.Length; i++)
            {
                walkers[i].alive = false;
            }

            walkers[0].Reset(RndEnemyPos(walker1Tex));
            walkers[1].Reset(RndEnemyPos(walker2Tex));
            walkers[2].Reset(RndEnemyPos(walker1Tex));
            walkers[3].Reset(RndEnemyPos(walker2Tex));
            walkers[4].Reset(RndEnemyPos(walker1Tex));
            walkers[5].Reset(RndEnemyPos(walker2Tex));
            walkers[6].Reset(RndEnemyPos(walker1Tex));
            walkers[7].Reset(RndEnemyPos(walker2Tex));
            walkers[8].Reset(RndEnemyPos(walker1Tex));
            walkers[9].Reset(RndEnemyPos(walker2Tex));
        }

        /// <summary>
        /// During play the order matters: enemies chase the position the player reached this
        /// update, and collisions use the moved positions. Sorting runs last, on the final shadow
        /// positions.
        /// </summary>
        public virtual void Update(GameTime gameTime, Camera2D camera, GamePadState state, GamePadState stateOld)
        {
            if (!nextStage)
            {
                UpdateBackgrounds(camera);

                IncreaseDifficulty(gameTime);

                player.Update(gameTime, camera, state, stateOld);

                UpdateEnemies(gameTime);

                Collisions();

                //Sorting
                sortSprites.Find(player.node).Value.posY = player.ShadowPosY();
                // Only live walkers refresh their key. Dead walkers' nodes stay in the list with
                // their last posY and still get a depth, but they are not drawn.
                for (int i = 0; i < walkers.Length; i++)
                    if (walkers[i].alive)
                        sortSprites.Find(walkers[i].node).Value.posY = walkers[i].ShadowPosY();
                player.SetNodeList(ref sortSprites);

                // Reorders the list by posY and rewrites each node's layerDepth. The loops below
                // copy those depths back onto the sprites.
                SortGnome();

                player.layerDepth = sortSprites.Find(player.node).Value.layerDepth;
                player.SetSelfNodes(ref sortSprites);
                for (int i = 0; i < walkers.Length; i++)
                    if (walkers[i].alive)
                        walkers[i].layerDepth = sortSprites.Find(walkers[i].node).Value.layerDepth;
            }
            else 
            {
                UpdateCutscene(gameTime);
            }
            
            
        }

        /// <summary>
        /// Clouds drift left one unit per update. Once a cloud's right edge is at or left of
        /// camera._position.X, it jumps to the right. Example: with the camera at 0 and a viewport
        /// width W, the new X falls in [W, W+200) and the new Y in [0, 170), since Random.Next
        /// excludes its upper bound.
        /// </summary>
        private void UpdateBackgrounds(Camera2D camera)
        {
            for (int i = 0; i < clouds.Length; i++)
            {
                clouds[i].position.X -= 1;
                if (clouds[i].position.X + clouds[i].textureImageRect.Width <= camera._position.X)
                {
                    cloudPos.X = GENERAL.RND.Next((int)camera._position.X + GENERAL.BOUNDING_VIEWPORT.Width, (int)camera._position.X + GENERAL.BOUNDING_VIEWPORT.Width + 200);
                    cloudPos.Y = GENERAL.RND.Next(0, 170);
                    clouds[i].position = cloudPos;
                }
            }
        }

        /// <summary>
        /// Trace: once difficultyTimer reaches 5000, difficultyCur becomes 5000 and SpawnEnemies(1)
        /// revives 3 walkers. At 10000 it calls SpawnEnemies(2). At most one threshold is crossed
        /// per call. After difficultyCur reaches 30000 the timer stops growing, and it stays at
        /// 30000 or more, which Collisions checks.
        /// </summary>
        private void IncreaseDifficulty(GameTime gameTime)
        {
            if (difficultyCur < difficultyMilMax)
            {
                // TimeSpan.Milliseconds is only the millisecond component (0 to 999), not the
                // total span.
                difficultyTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (difficultyTimer >= difficultyCur + difficultyIncMill)
                {
                    difficultyCur += difficultyIncMill;
                    SpawnEnemies(difficultyCur / difficultyIncMill);
                }
            }
        }

        /// <summary>
        /// Revives dead slots in index order until spawnTotal have been revived or the pool runs
        /// out. If fewer slots are dead, fewer walkers appear. The count is checked after each
        /// revival, so even a spawnTotal of 0 would revive one walker.
        /// </summary>
        private void SpawnEnemies(int inpDifficulty)
        {
            spawnTotal = inpDifficulty * spawnedDifficultyInc;
            spawnedCount = 0;
            for (int i = 0; i < walkers.Length; i++)
            {
                if (!walkers[i].alive)
                {
                    if (i % 2 == 0)
                        walkers[i].Reset(RndEnemyPos(walker1Tex));
                    else
                        walkers[i].Reset(RndEnemyPos(walker2Tex));

                    spawnedCount++;
                    if (spawnedCount >= spawnTotal)
                        return;
                }
            }
        }

        private void Collisions()
        {
            //Player roar with enemies
            for (int i = 0; i < walkers.Length; i++)
            {
                // Walkers that are already exploding are skipped, so a roar cannot trigger Explode
                // on them again.
                if (walkers[i].alive && !walkers[i].explode)
                {
                    for (int j = 0; j < player.roar.Length; j++)
                    {
                        if (player.roar[j].alive)
                        {
                            if (walkers[i].ShadowCol().Intersects(player.roar[j].ShadowCol()))
                            {
                                walkers[i].Explode();
                            }
                        }
                    }
                }
            }

            //Gameover colission
            walkerCount = 0;
            // The stage is cleared only when no walker is alive and the difficulty timer has
            // passed 30000, meaning every timed wave has been spawned.
            for (int i = 0; i < walkers.Length; i++)
                if (walkers[i].alive)
                    walkerCount++;
            if (walkerCount == 0 && difficultyTimer >= difficultyMilMax)
            {
                kolRoarPlayer.Play();
                nextStage = true;
                cutsceneTimer = 0;
            }


            // Contact needs both the shadow rectangles and the collision rectangles to overlap.
            // Unlike the roar pass, this check includes walkers that are exploding.
            for (int i = 0; i < walkers.Length; i++)
            {
                if (walkers[i].alive)
                {
                    if (player.ShadowCol().Intersects(walkers[i].ShadowCol()) && player.collisionRect.Intersects(walkers[i].collisionRect))
                        gameOver = true;
                }
            }
        }

        /// <summary>
        /// Example with 16 ms updates: the 6000 ms cutscene lasts 375 updates. By then the grow
        /// step sum gives the sprite a scale of about 0.000015*375*374/2 ≈ 1.05, and the planet has
        /// shrunk by about 7.01, from 8 to roughly 0.99.
        /// </summary>
        private void UpdateCutscene(GameTime gameTime)
        {
            cutsceneTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (cutsceneTimer >= cutsceneMilliseconds)
            {
                gameOver = true;
            }

            // The scale can pass below zero on one update and is clamped to 0 on the next.
            if (planet.scale <= 0)
                planet.scale = 0;
            else 
            {
                planet.scale -= planetScaleStep;
                planetScaleStep += planetScaleInc;
            }

            // This growth has no upper limit. It only stops when the caller leaves the cutscene.
            kollossusFront.scale += kollosusScaleStep;
            kollosusScaleStep += kollosusScaleInc;
            


            kollossusFront.UpdateLoop(gameTime);
        }

        /// <summary>
        /// Uses the same nextStage branch as Update. Draw order does not decide overlap here; the
        /// layerDepth values set in Update and at load do.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            if (!nextStage)
            {
                DrawBackgroundObjects(gameTime, spriteBatch, camera);

                DrawPlayer(gameTime, spriteBatch, camera);

                DrawEnemies(gameTime, spriteBatch, camera);
            }
            else
            {
                DrawCutscene(gameTime, spriteBatch, camera);
            }


        }

        private void UpdateEnemies(GameTime gameTime)
        {
            for (int i = 0; i < walkers.Length; i++)
            {
                if (walkers[i].alive)
                {
                    walkers[i].MoveTowardPlayer(player.position);
                    walkers[i].Update(gameTime);
                }
            }
        }

        private void DrawBackgroundObjects(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            background.Draw(gameTime, spriteBatch, camera);
            background2.Draw(gameTime, spriteBatch, camera);

            for (int i = 0; i < clouds.Length; i++)
                clouds[i].Draw(gameTime, spriteBatch, camera);

            // Example: with difficultyCur at 10000 the text reads "Wave: 3/7".
            waveStr = "Wave: " + ((difficultyCur / difficultyIncMill) + 1) + "/" + ((difficultyMilMax / difficultyIncMill) + 1);
            spriteBatch.DrawString(FONTS.ARIAL, waveStr, waveStrPos, Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 0.001f);
        }

        private void DrawPlayer(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            player.Draw(gameTime, spriteBatch, camera);
        }

        private void DrawEnemies(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            for (int i = 0; i < walkers.Length; i++)
            {
                if (walkers[i].alive)
                    walkers[i].Draw(gameTime, spriteBatch, camera);
            }
        }

        private void DrawCutscene(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            planet.Draw(gameTime, spriteBatch, camera);

            kollossusFront.Draw(gameTime, spriteBatch, camera);
        }

        private void LoadBackgroundObjects()
        {
            //Background
            backgroundTex = Game.Content.Load<Texture2D>("Images\\Stage1\\Background");
            // background2 is also placed using backgroundTex's height, so both layers share the
            // same Y.
            background = new Background(backgroundTex, new Vector2(0, GENERAL.BOUNDING_VIEWPORT.Height - backgroundTex.Height));
            background.layerDepth = 0.0001f;

            backgroundTex2 = Game.Content.Load<Texture2D>("Images\\Stage1\\Background2");
            background2 = new Background(backgroundTex2, new Vector2(0, GENERAL.BOUNDING_VIEWPORT.Height - backgroundTex.Height));
            background2.layerDepth = 0.0000009f;

            //Planet
            planetTex = Game.Content.Load<Texture2D>("Images\\Stage1\\Earth");
            planet = new Background(planetTex, new Vector2(GENERAL.BOUNDING_VIEWPORT.Width / 2, GENERAL.BOUNDING_VIEWPORT.Height / 2));
            // A centered origin makes the planet scale around the middle of the viewport.
            planet.origin.X = planet.textureImage.Width / 2;
            planet.origin.Y = planet.textureImage.Height / 2;
            planet.layerDepth = 0.7f;
            planet.scale = 8;

            //KollosusFront
            kollossusFrontTex = Game.Content.Load<Texture2D>("Images\\Stage1\\KollosusFront");
            kollossusFront = new Sprite(kollossusFrontTex);
            kollossusFront.sheetSize = kollosusFrontSheetSize;
            kollossusFront.frameSize = kollosusFrontFrameSize;
            kollossusFront.startFrame = Point.Zero;
            kollossusFront.endFrame = kollosusFrontSheetSize;
            kollossusFront.millisecondsPerFrame = kollosusMillSecPerFrame;
            // The origin is at the frame center, so scaling keeps the sprite centered on the
            // viewport.
            kollossusFront.origin.X = kollossusFront.frameSize.X / 2;
            kollossusFront.origin.Y = kollossusFront.frameSize.Y / 2;
            kollossusFront.position = new Vector2(GENERAL.BOUNDING_VIEWPORT.Width / 2, GENERAL.BOUNDING_VIEWPORT.Height / 2);
            kollossusFront.layerDepth = 0.71f;
            // A scale of 0 keeps the sprite invisible until the cutscene grows it.
            kollossusFront.scale = 0;

            //KollosusFrontSound
            kolRoar = Game.Content.Load<SoundEffect>("Audio\\Test\\RoarLong");
            kolRoarPlayer = kolRoar.CreateInstance();

            //Clouds
            cloudTex = Game.Content.Load<Texture2D>("Images\\Stage1\\cloud");
            for (int i = 0; i < clouds.Length; i++)
            {
                cloudPos.X = GENERAL.RND.Next(0, GENERAL.BOUNDING_VIEWPORT.Width);
                cloudPos.Y = GENERAL.RND.Next(0, 170);
                clouds[i] = new Background(cloudTex, cloudPos);
                // Cloud depths run from 0 to 0.000009. Each cloud's depth is set by its index and
                // stays fixed.
                clouds[i].layerDepth = 0.000001f * i;
            }
        }

        private void LoadPlayer()
        {
            playerTex = Game.Content.Load<Texture2D>("Images\\Stage1\\Kollosus");
            playerRoarSound = Game.Content.Load<SoundEffect>("Audio\\Stage1\\Roar");
            playerRoarTex = Game.Content.Load<Texture2D>("Images\\Stage1\\Roar");

            player = new Player(
                GENERAL.BOUNDING_VIEWPORT_20P.Width, 
                GENERAL.BOUNDING_VIEWPORT_20P.X, 
                floorPosY, 
                GENERAL.BOUNDING_VIEWPORT_20P.Height, 
                new Vector2(
                    GENERAL.BOUNDING_VIEWPORT_20P.Width / 2,
                    floorPosY + (background.textureImage.Height / 2) - playerTex.Height / 2
                ),
                shadowTex,
                playerRoarSound,
                playerRoarTex,
                playerTex
            );

            // The player's node goes first in the sort list. SortGnome reorders the list on every
            // update.
            sortSprites.AddFirst(player.node);
        }

        /// <summary>
        /// All 200 walkers are built up front and their sort nodes stay in the list for good.
        /// Spawning only revives existing slots and never allocates. The ten Reset calls at the end
        /// seed the opening wave, as Reset does.
        /// </summary>
        private void LoadEnemies()
        {
            walkerExplosion = Game.Content.Load<SoundEffect>("Audio\\Stage1\\Explosion");
            walker1Tex = Game.Content.Load<Texture2D>("Images\\Stage1\\Enemy1");
            walker2Tex = Game.Content.Load<Texture2D>("Images\\Stage1\\Enemy2");
            for (int i = 0; i < walkers.Length; i++)
            {
                if (i % 2 == 0)
                    walkers[i] = new Walker(
                        GENERAL.BOUNDING_VIEWPORT_20P.Width, GENERAL.BOUNDING_VIEWPORT_20P.X, floorPosY, GENERAL.BOUNDING_VIEWPORT_20P.Height,
                        RndEnemyPos(walker1Tex),
                        shadowTex, walker1Tex, walkerExplosion);
                else
                    walkers[i] = new Walker(
                        GENERAL.BOUNDING_VIEWPORT_20P.Width, GENERAL.BOUNDING_VIEWPORT_20P.X, floorPosY, GENERAL.BOUNDING_VIEWPORT_20P.Height,
                        RndEnemyPos(walker2Tex), 
                        shadowTex, walker2Tex, walkerExplosion);
                // Every slot's node is added whether the walker is alive or not, so the list
                // always holds 201 nodes.
                sortSprites.AddLast(walkers[i].node);
            }

            walkers[0].Reset(RndEnemyPos(walker1Tex));
            walkers[1].Reset(RndEnemyPos(walker2Tex));
            walkers[2].Reset(RndEnemyPos(walker1Tex));
            walkers[3].Reset(RndEnemyPos(walker2Tex));
            walkers[4].Reset(RndEnemyPos(walker1Tex));
            walkers[5].Reset(RndEnemyPos(walker2Tex));
            walkers[6].Reset(RndEnemyPos(walker1Tex));
            walkers[7].Reset(RndEnemyPos(walker2Tex));
            walkers[8].Reset(RndEnemyPos(walker1Tex));
            walkers[9].Reset(RndEnemyPos(walker2Tex));
        }

        private Vector2 RndEnemyPos(Texture2D inpTex)
        {
            // Next(1, 100) returns 1 to 99. Values 1 to 17 (17 of 99) spawn off the left edge, 18
            // to 65 (48) spawn below the bottom, and 66 to 99 (34) spawn off the right edge.
            rndSide = GENERAL.RND.Next(1, 100);
            if (rndSide <= 17)
            {
                posRnd.X = -(inpTex.Width);
                // The viewport height minus the texture height must be at least floorPosY, or
                // Random.Next throws ArgumentOutOfRangeException.
                posRnd.Y = GENERAL.RND.Next(floorPosY, GENERAL.BOUNDING_VIEWPORT.Height - inpTex.Height);
            }
            else if (rndSide <= 65)
            {
                posRnd.X = GENERAL.RND.Next(0, GENERAL.BOUNDING_VIEWPORT.Width - inpTex.Width);
                // Bottom spawns start one texture height below the viewport's lower edge. X is
                // chosen so the texture's width fits inside the viewport.
                posRnd.Y = GENERAL.BOUNDING_VIEWPORT.Height + inpTex.Height;
            }
            else
            {
                posRnd.X = GENERAL.BOUNDING_VIEWPORT.Width + (inpTex.Width);
                posRnd.Y = GENERAL.RND.Next(floorPosY, GENERAL.BOUNDING_VIEWPORT.Height - inpTex.Height);
            }
            return posRnd;
        }

        /// <summary>
        /// Gnome sort by ascending posY, with a resume cursor. Ties are never swapped, so equal
        /// keys keep their order. Trace with A(300), B(250), C(400): B moves before A and becomes
        /// First, so the walk steps to A, then to C, and ends. The order B, A, C then gets depths
        /// 0.001, 0.002 and 0.003.
        /// </summary>
        private void SortGnome()
        {
            // With an empty or one-node list nothing is sorted and no depths are rewritten.
            if (sortSprites.First != null && sortSprites.First != sortSprites.Last)
            {
                //Reset
                nodeLayerDepth = 0;

                //Find smallest
                sortSpriteNode = sortSprites.First;
                sortSpriteNode = sortSpriteNode.Next;
                // Setting the resume cursor to First means no backward walk is in progress.
                sortSpriteNodeLast = sortSprites.First;
                // Each step compares the current node with its predecessor. sortSpriteNodeLast
                // holds the node that took the sinking node's place where the backward walk began,
                // so after a node has sunk into place the walk resumes there instead of creeping
                // forward again. Whenever it equals First, no backward walk is in progress.
                do
                {
                    if (sortSpriteNode.Value.posY >= sortSpriteNode.Previous.Value.posY)
                    {
                        //Find last unsorted node
                        if (sortSpriteNodeLast != sortSprites.First)
                        {
                            sortSpriteNode = sortSpriteNodeLast;
                            sortSpriteNodeLast = sortSprites.First;
                        }
                        sortSpriteNode = sortSpriteNode.Next;
                    }
                    else
                    {
                        // The predecessor is saved before Remove, because it is the anchor for
                        // AddBefore. Re-linking the same node object keeps its identity, which
                        // Find in Update relies on.
                        sortSpriteNodePrevious = sortSpriteNode.Previous;
                        sortSprites.Remove(sortSpriteNode);
                        sortSprites.AddBefore(sortSpriteNodePrevious, sortSpriteNode);
                        // The moved node is compared again with its new predecessor. At the head
                        // there is nothing left to compare against, so the walk goes forward.
                        if (sortSpriteNode != sortSprites.First)
                        {
                            if (sortSpriteNodeLast == sortSprites.First)
                                sortSpriteNodeLast = sortSpriteNodePrevious;
                        }
                        else
                            sortSpriteNode = sortSpriteNode.Next;
                    }
                }
                while (sortSpriteNode != null);

                //Order
                sortSpriteNode = sortSprites.First;
                // Depths are handed out in list order, so a smaller shadow Y gets a smaller
                // layerDepth.
                while (sortSpriteNode != null)
                {
                    nodeLayerDepth += nodeLayerDepthInc;
                    sortSpriteNode.Value.layerDepth = nodeLayerDepth;
                    sortSpriteNode = sortSpriteNode.Next;
                }
            }
        }
    }
}
