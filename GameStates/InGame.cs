/*
 * Runs a play session on top of four stage components. Each frame Update picks one mode in a fixed
 * priority: the instructions overlay, then the continue or game-over screen, then live play, then
 * the pause menu; Draw mirrors that choice. One Camera2D is handed to every stage's Reset, Update
 * and Draw. The stage field decides which stage runs and which looping track the music helpers
 * start, stop, pause or resume. Update returns false when control should leave the session, after
 * which the caller reads gameWin and trialBlock. Initialize must run before Reset or Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Kolossus_Roar.Engine;
using Kolossus_Roar.Camera;
using Kolossus_Roar.Characters;
using Kolossus_Roar.Global_Variables;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Menu;
using Kolossus_Roar.GameState.Stage1;
using Kolossus_Roar.GameState.Stage2;
using Kolossus_Roar.GameState.Stage3;
using Kolossus_Roar.GameState.Stage4;

namespace Kolossus_Roar.GameStates
{
    /// <summary>
    /// Update and Draw here are new overloads with extra parameters, not overrides of
    /// DrawableGameComponent's methods, so the owner must call them itself each frame.
    /// </summary>
    class InGame: DrawableGameComponent
    {
        private Point pauseMenuStringPosStart = new Point(620, 270);
        private Point continueMenuStringPosStart = new Point(320, 420);
        private Point gameOverMenuStringPosStart = new Point(320, 420);
        private enum Stage { Stage1, Stage2, Stage3, Stage4 };

        /// <summary>
        /// The music helpers switch on this value, so it must still name the old stage when that
        /// stage's music is stopped.
        /// </summary>
        private Stage stage = Stage.Stage1;

        private Camera2D camera;
        /// <summary>
        /// Lives left; each loss takes one in GameOver, and at zero the game-over menu replaces the
        /// continue menu.
        /// </summary>
        private int lives = 3;
        private int livesMax = 3;
        private string livesStr = "Lives Left: ";
        private Vector2 livesPos = new Vector2(500, 550);
        private bool pause;
        private Texture2D pauseTex;
        private Texture2D blackBackTex;
        private Background pauseImage;
        private MenuHandler pauseMenu;
        private string[] pauseMenuSelections;
        private Background continueImage;
        private MenuHandler continueMenu;
        private string[] continueMenuSelections;

        private Texture2D gameOverTex;
        private Background gameOverImage;
        private MenuHandler gameOverMenu;
        private string[] gameOverMenuSelections;
        /// <summary>
        /// Public results for the caller: gameWin and trialBlock come with Update returning false,
        /// while exit is raised as Update keeps returning true.
        /// </summary>
        public bool gameWin = false;
        private bool gameOverScreen = false;
        public bool exit = false;

        public bool trialBlock = false;

        /// <summary>
        /// Milliseconds spent on the end screen; neither end menu takes input until this reaches
        /// gameOverMill, and every choice but exiting sets it back to 0 so the next loss waits
        /// again.
        /// </summary>
        private int gameOverTimer = 0;
        private int gameOverMill = 300;

        private Stage1 stage1;
        private Stage2 stage2;
        private Stage3 stage3;
        private Stage4 stage4;

        private SoundEffect stage1Music;
        private SoundEffectInstance stage1MusicPlayer;

        private SoundEffect stage2Music;
        private SoundEffectInstance stage2MusicPlayer;

        private SoundEffect stage3Music;
        private SoundEffectInstance stage3MusicPlayer;

        private SoundEffect stage4Music;
        private SoundEffectInstance stage4MusicPlayer;

        private bool instructionsShow = false;
        private Background instructionsBackground;
        private Texture2D instructionsBackgroundTex;
        private Point goBackMenuStringPosStart = new Point(800, 625);
        private MenuHandler goBackMenu;
        private string[] goBackMenuSelections;

        public InGame(Game game): base(game)
        {
        }
        public override void Initialize()
        {
            // The single camera shared by all stages; the cast requires the owning Game to be a
            // GameController.
            camera = new Camera2D(((GameController)Game).graphics, Vector2.Zero);
                
            // The stages are added to Game.Components, yet their Reset, Update and Draw with
            // camera and pad arguments are called from this class.
            stage1 = new Stage1(Game);
            Game.Components.Add(stage1);

            stage2 = new Stage2(Game);
            Game.Components.Add(stage2);

            stage3 = new Stage3(Game);
            Game.Components.Add(stage3);

            stage4 = new Stage4(Game);
            Game.Components.Add(stage4);

            pauseMenuSelections = new string[3];
            pauseMenuSelections[0] = "Resume";
            pauseMenuSelections[1] = "Instructions";
            pauseMenuSelections[2] = "Main Menu";
                        
            pauseMenu = new MenuHandler(FONTS.ARIAL, pauseMenuSelections, pauseMenuStringPosStart);
            // Layer depths stack the overlays: Go Back 1.0 over instructions 0.9999, over the
            // pause picture and menu 0.99, over the end menus and lives text 0.91, over the
            // game-over picture 0.90.
            pauseMenu.layerDepth = 0.99f;

            continueMenuSelections = new string[3];
            continueMenuSelections[0] = "Continue";
            continueMenuSelections[1] = "Main Menu";
            continueMenuSelections[2] = "Exit Game as a Failure";

            continueMenu = new MenuHandler(FONTS.ARIAL, continueMenuSelections, continueMenuStringPosStart);
            continueMenu.layerDepth = 0.91f;

            gameOverMenuSelections = new string[3];
            gameOverMenuSelections[0] = "Restart Game";
            gameOverMenuSelections[1] = "Main Menu";
            gameOverMenuSelections[2] = "Exit Game as a Failure";

            gameOverMenu = new MenuHandler(FONTS.ARIAL, gameOverMenuSelections, gameOverMenuStringPosStart);
            gameOverMenu.layerDepth = 0.91f;

            blackBackTex = Game.Content.Load<Texture2D>(@"Images\Test\BlackBackground");
            pauseTex = Game.Content.Load<Texture2D>(@"Images\Test\Paused");
            pauseImage = new Background(pauseTex, new Vector2(550, 200));
            pauseImage.layerDepth = 0.99f;

            gameOverTex = Game.Content.Load<Texture2D>(@"Images\Misc\GameOver");
            gameOverImage = new Background(gameOverTex, Vector2.Zero);
            gameOverImage.layerDepth = 0.90f;

            instructionsBackgroundTex = Game.Content.Load<Texture2D>(@"Images\Misc\Instructions");
            instructionsBackground = new Background(instructionsBackgroundTex, Vector2.Zero);
            instructionsBackground.layerDepth = 0.9999f;

            goBackMenuSelections = new string[1];
            goBackMenuSelections[0] = "Go Back";
            goBackMenu = new MenuHandler(FONTS.ARIAL, goBackMenuSelections, goBackMenuStringPosStart);
            goBackMenu.layerDepth = 1.0f;

            // Each track gets one looped instance, so the helpers below can play, stop, pause and
            // resume each stage's music on its own.
            stage1Music = Game.Content.Load<SoundEffect>(@"Audio\Stage1\MusicStage1");
            stage1MusicPlayer = stage1Music.CreateInstance();
            stage1MusicPlayer.IsLooped = true;

            stage2Music = Game.Content.Load<SoundEffect>(@"Audio\Stage2\MusicStage2");
            stage2MusicPlayer = stage2Music.CreateInstance();
            stage2MusicPlayer.IsLooped = true;

            stage3Music = Game.Content.Load<SoundEffect>(@"Audio\Stage3\MusicStage3");
            stage3MusicPlayer = stage3Music.CreateInstance();
            stage3MusicPlayer.IsLooped = true;

            stage4Music = Game.Content.Load<SoundEffect>(@"Audio\Stage4\MusicStage4");
            stage4MusicPlayer = stage4Music.CreateInstance();
            stage4MusicPlayer.IsLooped = true;
        }
        /// <summary>
        /// Readies a new run from Stage1 with full lives and the flags cleared. Only stage1 and
        /// stage2 are reset here; stage3 and stage4 are reset when play moves into them.
        /// </summary>
        public void Reset()
        {
            pause = false;
            trialBlock = false;
            gameOverScreen = false;
            gameWin = false;
            lives = livesMax;
            stage1.Reset(camera);
            stage2.Reset(camera);
            stage = Stage.Stage1;
            StartStageMusic();
        }
        /// <summary>
        /// Returns true while the session goes on. It returns false when the main menu is chosen
        /// from the pause, continue or game-over menu, after a win in Stage4, or at the trial stop
        /// after Stage2. state and stateOld are this and last frame's pad states.
        /// </summary>
        public virtual bool Update(GameTime gameTime, GamePadState state, GamePadState stateOld)
        {
            // Checked first, so nothing else updates while the instructions show; pause stays
            // true, so Go Back returns to the pause menu.
            if (instructionsShow)
            {
                // A menu's Update returning true is treated as a confirmed choice, read from
                // selectedMenuItem.
                if (goBackMenu.Update(gameTime, state, stateOld))
                    if (goBackMenu.selectedMenuItem == 0)
                        instructionsShow = false;
            }
            else if (gameOverScreen)
            {
                gameOverTimer += gameTime.ElapsedGameTime.Milliseconds;

                // Example: at 16 ms per frame the menu starts taking input on the 19th frame, when
                // the total reaches 304.
                if (gameOverTimer >= gameOverMill)
                {
                    // With lives left, the continue menu restarts only the stage that was lost;
                    // with none, the game-over menu can only restart from Stage1.
                    if (lives > 0)
                    {
                        if (continueMenu.Update(gameTime, state, stateOld))
                        {
                            if (continueMenu.selectedMenuItem == 0)
                            {
                                gameOverTimer = 0;
                                // stage is left unchanged, so StartStageMusic below plays the same
                                // stage's track again.
                                if (stage == Stage.Stage1)
                                {
                                    stage1.Reset(camera);
                                    gameOverScreen = false;
                                }
                                else if (stage == Stage.Stage2)
                                {
                                    stage2.Reset(camera);
                                    gameOverScreen = false;
                                }
                                else if (stage == Stage.Stage3)
                                {
                                    stage3.Reset(camera);
                                    gameOverScreen = false;
                                }
                                else if (stage == Stage.Stage4)
                                {
                                    stage4.Reset(camera);
                                    gameOverScreen = false;
                                }
                                StartStageMusic();
                            }
                            else if (continueMenu.selectedMenuItem == 1)
                            {
                                gameOverTimer = 0;
                                StopStageMusic();
                                continueMenu.Reset();                                    
                                return false;
                            }
                            else
                            {
                                // This only raises the flag; Update still returns true and the
                                // caller acts on exit.
                                exit = true;                                   
                            }
                        }
                    }
                    else
                    {
                        if (gameOverMenu.Update(gameTime, state, stateOld))
                        {
                            if (gameOverMenu.selectedMenuItem == 0)
                            {
                                gameOverTimer = 0;
                                // stage is set before StartStageMusic so the Stage1 track plays,
                                // and lives are refilled so the continue menu is offered again on
                                // the next loss.
                                stage = Stage.Stage1;
                                stage1.Reset(camera);                                    
                                StartStageMusic();
                                gameOverScreen = false;
                                lives = livesMax;
                            }
                            else if (gameOverMenu.selectedMenuItem == 1)
                            {
                                gameOverTimer = 0;
                                StopStageMusic();
                                gameOverMenu.Reset();                                    
                                return false;
                            }
                            else
                            {
                                exit = true;
                            }
                        }
                    }
                }
            }
            else if (!pause)
            {
                // Live play: a stage runs until its gameOver flag is set, and nextStage then tells
                // a cleared stage from a lost one.
                if (stage == Stage.Stage1)
                {
                    if (!stage1.gameOver)
                        stage1.Update(gameTime, camera, state, stateOld);
                    else
                    {
                        if (stage1.nextStage)
                        {
                            // Music is stopped before stage changes and started after, because
                            // both helpers pick the track by stage; this order stops the old track
                            // and starts the new one.
                            StopStageMusic();
                            stage2.Reset(camera);
                            stage = Stage.Stage2;
                            StartStageMusic();
                        }
                        else
                            GameOver();
                    }
                }
                else if(stage == Stage.Stage2)
                {
                    if (!stage2.gameOver)
                        stage2.Update(gameTime, camera, state, stateOld);
                    else
                    {
                        if (stage2.nextStage)
                        {
                            // In trial mode the run ends after Stage2: stage stays Stage2,
                            // trialBlock is raised and Update returns false.
                            if (Guide.IsTrialMode)
                            {
                                StopStageMusic();
                                trialBlock = true;
                                return false;
                            }
                            else
                            {
                                StopStageMusic();
                                stage3.Reset(camera);
                                stage = Stage.Stage3;
                                StartStageMusic();
                            }
                        }
                        else
                            GameOver();
                    }
                }
                else if (stage == Stage.Stage3)
                {
                    if (!stage3.gameOver)
                        stage3.Update(gameTime, camera, state, stateOld);
                    else
                    {
                        if (stage3.nextStage)
                        {
                            StopStageMusic();
                            stage4.Reset(camera);
                            stage = Stage.Stage4;
                            StartStageMusic();
                        }
                        else
                            GameOver();
                    }
                }
                else if (stage == Stage.Stage4)
                {
                    // While Stage4 reports nextStage but is not yet over, its music is stopped on
                    // any such frame where it is playing.
                    if (stage4.nextStage && !stage4.gameOver)
                    {
                        if (stage4MusicPlayer.State == SoundState.Playing)
                            stage4MusicPlayer.Stop();
                    }

                    if (!stage4.gameOver)
                        stage4.Update(gameTime, camera, state, stateOld);
                    else
                    {
                        if (stage4.nextStage)
                        {
                            // A win: gameWin is raised and Update returns false.
                            gameWin = true;
                            StopStageMusic();
                            return false;
                        }
                        else
                            GameOver();
                    }

                }

                // Start is only checked during live play, after the stage update; while paused,
                // play resumes through the Resume item.
                PauseCheck(state, stateOld);
            }
            else
            {
                if (pauseMenu.Update(gameTime, state, stateOld))
                {
                    if (pauseMenu.selectedMenuItem == 0)//resume game
                    {
                        Unpause();
                    }
                    if (pauseMenu.selectedMenuItem == 1)
                    {
                        // pause stays true here, so Go Back lands on the pause menu again.
                        instructionsShow = true;
                    }
                    if (pauseMenu.selectedMenuItem == 2)
                    {
                        // pause stays true on leaving; Reset clears it before the next run.
                        pauseMenu.Reset();
                        StopStageMusic();
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Called when a stage ends without nextStage. Example: from 3 lives the first loss leaves
        /// 2 and shows the continue menu; the third leaves 0 and shows the game-over menu.
        /// </summary>
        private void GameOver()
        {
            lives--;
            gameOverScreen = true;
            StopStageMusic();
        }
        /// <summary>
        /// Plays the looped track of the stage named by stage, so callers must set stage first.
        /// </summary>
        private void StartStageMusic()
        {
            if (stage == Stage.Stage1)
                stage1MusicPlayer.Play();
            else if (stage == Stage.Stage2)
                stage2MusicPlayer.Play();
            else if (stage == Stage.Stage3)
                stage3MusicPlayer.Play();
            else if (stage == Stage.Stage4)
                stage4MusicPlayer.Play();
        }
        /// <summary>
        /// Stops the current track. For stages 1, 3 and 4 it also stops their extra sound instances
        /// if they are Paused, which is the state PauseStageMusic leaves them in.
        /// </summary>
        private void StopStageMusic()
        {
            if (stage == Stage.Stage1)
            {
                stage1MusicPlayer.Stop();
                if (stage1.kolRoarPlayer.State == SoundState.Paused)
                    stage1.kolRoarPlayer.Stop();
            }
            else if (stage == Stage.Stage2)
                stage2MusicPlayer.Stop();
            else if (stage == Stage.Stage3)
            {
                stage3MusicPlayer.Stop();
                if (stage3.player.roarPlayer.State == SoundState.Paused)
                    stage3.player.roarPlayer.Stop();
                if (stage3.bossCutSoundPlayer.State == SoundState.Paused)
                    stage3.bossCutSoundPlayer.Stop();
            }
            else if (stage == Stage.Stage4)
            {
                stage4MusicPlayer.Stop();
                if (stage4.cutVoicePlayer.State == SoundState.Paused)
                    stage4.cutVoicePlayer.Stop();
            }
        }
        /// <summary>
        /// Pauses the track and any of the stage's extra instances that are playing, so
        /// ResumeStageMusic can resume them by their Paused state.
        /// </summary>
        private void PauseStageMusic()
        {
            if (stage == Stage.Stage1)
            {
                stage1MusicPlayer.Pause();
                if (stage1.kolRoarPlayer.State == SoundState.Playing)
                    stage1.kolRoarPlayer.Pause();
            }
            else if (stage == Stage.Stage2)
                stage2MusicPlayer.Pause();
            else if (stage == Stage.Stage3)
            {
                stage3MusicPlayer.Pause();
                if (stage3.player.roarPlayer.State == SoundState.Playing)
                    stage3.player.roarPlayer.Pause();
                if (stage3.bossCutSoundPlayer.State == SoundState.Playing)
                    stage3.bossCutSoundPlayer.Pause();
            }

            else if (stage == Stage.Stage4)
            {
                stage4MusicPlayer.Pause();
                if (stage4.cutVoicePlayer.State == SoundState.Playing)
                    stage4.cutVoicePlayer.Pause();
            }
        }
        /// <summary>
        /// Counterpart of PauseStageMusic; Stage2 has no extra instances handled here.
        /// </summary>
        private void ResumeStageMusic()
        {
            if (stage == Stage.Stage1)
            {
                stage1MusicPlayer.Resume();
                if (stage1.kolRoarPlayer.State == SoundState.Paused)
                    stage1.kolRoarPlayer.Resume();
            }
            else if (stage == Stage.Stage2)
                stage2MusicPlayer.Resume();
            else if (stage == Stage.Stage3)
            {
                stage3MusicPlayer.Resume();
                if (stage3.player.roarPlayer.State == SoundState.Paused)
                    stage3.player.roarPlayer.Resume();
                if (stage3.bossCutSoundPlayer.State == SoundState.Paused)
                    stage3.bossCutSoundPlayer.Resume();
            }
            else if (stage == Stage.Stage4)
            {
                stage4MusicPlayer.Resume();
                if (stage4.cutVoicePlayer.State == SoundState.Paused)
                    stage4.cutVoicePlayer.Resume();
            }
        }
        private void GameWin()
        {
        }
        /// <summary>
        /// Edge check: Start must be down this frame and up the last, so holding it toggles only
        /// once.
        /// </summary>
        private void PauseCheck(GamePadState stateP1, GamePadState stateOldP1)
        {
            if (stateP1.Buttons.Start == ButtonState.Pressed && stateOldP1.Buttons.Start == ButtonState.Released)
            {
                if (pause)
                    Unpause();
                else
                    Pause();
            }

        }
        /// <summary>
        /// Public, so the owner can pause too; the next Update then runs the pause menu instead of
        /// the stage.
        /// </summary>
        public void Pause()
        {
            pause = true;
            PauseStageMusic();
        }
        public void Unpause()
        {
            pause = false;
            ResumeStageMusic();
        }
        /// <summary>
        /// Mirrors Update's mode choice. The instructions overlay is drawn on top of the stage, not
        /// instead of it, and relies on its larger layerDepth to sit above.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (instructionsShow)
            {
                instructionsBackground.Draw(gameTime, spriteBatch);
                goBackMenu.Draw(gameTime, spriteBatch);
            }
            if (!gameOverScreen)
            {
                if (stage == Stage.Stage1)
                {
                    stage1.Draw(gameTime, spriteBatch, camera);
                }
                else if (stage == Stage.Stage2)
                {
                    // Stage2 and Stage4 are not drawn once their gameOver is set; Stage1 and
                    // Stage3 are drawn either way.
                    if (!stage2.gameOver)
                        stage2.Draw(gameTime, spriteBatch, camera);
                }
                else if (stage == Stage.Stage3)
                {
                    stage3.Draw(gameTime, spriteBatch, camera);
                }
                else if (stage == Stage.Stage4)
                {
                    if (!stage4.gameOver)
                        stage4.Draw(gameTime, spriteBatch, camera);
                }

                if (pause)
                {
                    pauseImage.Draw(gameTime, spriteBatch);
                    // A black box behind the pause menu text.
                    spriteBatch.Draw(blackBackTex, new Rectangle(510, 245, 222, 72), Color.Black);
                    pauseMenu.Draw(gameTime, spriteBatch);
                }
            }
            else
            {
                gameOverImage.Draw(gameTime, spriteBatch);
                // Uses the same lives test as Update, so the menu drawn is the one taking input.
                if (lives <= 0)
                    gameOverMenu.Draw(gameTime, spriteBatch);
                else
                    continueMenu.Draw(gameTime, spriteBatch);

                // The lives count is drawn at depth 0.91, level with the end menus.
                spriteBatch.DrawString(FONTS.ARIAL, livesStr + lives, livesPos, Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 0.91f);
            }
        }
    }
}
