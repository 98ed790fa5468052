/*
 * Runs the game's screen flow as one drawable component. Update reads the active controller and
 * steps a state machine over the title, menu, instructions, gameplay, trial purchase and win
 * screens. Draw then renders whichever screen currentGameState names. Each menu screen is a
 * MenuHandler whose Update reports a confirmed choice and whose selectedMenuItem picks the branch.
 * Gameplay is handed to the InGame component: its Update return value and its trialBlock, gameWin
 * and exit flags decide the next state. The controller that wakes the title screen becomes p1, and
 * all later input is read from it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Kolossus_Roar.Menu;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.GameStates;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.Engine
{
    // GAME ENGINE CLASS
    class GameEngine : DrawableGameComponent
    {
        // Game states
        private enum GameState
        {
            /// <summary>
            /// Intro draws nothing and hands over to Start on its next Update.
            /// </summary>
            Intro,
            Start,
            MenuSelection,
            InGame,
            Instructions,
            TrialBlock,
            Error,
            WinScreen
        }

        // GamePad state variables
        private GamePadState state;
        /// <summary>
        /// Previous-frame state of the active pad, captured at the end of Update so menus can tell
        /// a new press from a held button.
        /// </summary>
        private GamePadState stateOld;
        private GamePadButtons allReleasedState = new GamePadButtons();
        /// <summary>
        /// Maps array index 0 to 3 onto PlayerIndex.One to Four; p1 and the title-screen detection
        /// loops index into it.
        /// </summary>
        private PlayerIndex[] playerIndex;
        /// <summary>
        /// Per-pad current and previous states, used only on the Start screen to find which of the
        /// four controllers released A or Start.
        /// </summary>
        private GamePadState[] checkState;
        private GamePadState[] checkStateOld;
        /// <summary>
        /// Index into playerIndex of the controller that woke the title screen. It stays 0 (player
        /// one) until then, and every later screen reads input only from this pad.
        /// </summary>
        private int p1;

        // Drawing and gamer services
        private SpriteBatch spriteBatch;
        private SignedInGamer signedInGamer;
        private GamerServicesComponent gamerServicesComponent;

        // Starting game image
        private Sprite pressStart;
        private Texture2D pressStartTex;
        /// <summary>
        /// Sheet size, frame size, position and frame time copied onto the press-start Sprite in
        /// LoadContent.
        /// </summary>
        private Point pressStartSheetSize = new Point(1,0);
        private Point pressStartFrameSize = new Point(278, 31);
        private Vector2 pressStartPosition = new Vector2(500, 200);
        private int pressStartMillisecondsPerFrame = 300;

        // Game state variable
        private GameState currentGameState = GameState.Start;

        // In Game variables
        private InGame inGame;

        // Mode Menu variables
        private Background modeMenuBackground;
        private Texture2D modeMenuBackgroundTex;
        private MenuHandler modeMenu;
        private string[] modeMenuSelections;
        private Point modeMenuStringPosStart = new Point(620, 195);

        // Instructions variables
        private Background instructionsBackground;
        private Texture2D instructionsBackgroundTex;
        private MenuHandler goBackMenu;
        private string[] goBackMenuSelections;
        private Point goBackMenuStringPosStart = new Point(800, 625);

        // Trial Block variables
        private MenuHandler trialMenu;
        private string[] trialMenuSelections;
        private Point trialMenuStringPosStart = new Point(620, 195);
        /// <summary>
        /// True when leaving the trial block should return to gameplay (a game was started or play
        /// hit the block). False sends a purchase back to the title screen and leaving trial mode
        /// back to the menu.
        /// </summary>
        private bool inGameBuyNow = false;

        private MenuHandler buyNowMenu;
        private Texture2D buyNowMenuTex;
        private string[] buyNowMenuSelections;
        private Point buyNowMenuStringPosStart = new Point(580, 395);
        private Background buyNowBackground;
        private Vector2 buyNowBackgroundPos = Vector2.Zero;

        // Game End variables
        private MenuHandler gameWinMenu;
        private string[] gameWinMenuSelections;
        private Point gameWinMenuStringPosStart = new Point(930, 550);

        private SoundEffect winMusic;
        private SoundEffectInstance winMusicPlayer;
        private SoundEffect musicTitle;
        private SoundEffectInstance musicTitlePlayer;
        private Texture2D gameWinTex;
        private SoundEffect roar;
        private Background gameWinBack;

        // Error Menu variables
        private int errorNum = -1;
        private Vector2 errorPos = new Vector2(460, 475);

        // Game Engine varibales
        public bool exit = false;
        /// <summary>
        /// Shared depth for menus and the press-start sprite. The batch in Draw sorts by depth, so
        /// these small values and the 0.001 error text depth decide what covers what.
        /// </summary>
        private float menuLayerDepth = 0.00001f;

        /// <summary>
        /// Registers a GamerServicesComponent with the game, since Update relies on Guide and
        /// Gamer.SignedInGamers, which need gamer services running.
        /// </summary>
        public GameEngine(Game game) 
            : base(game) 
        { 
            // Adding GamerServicesComponent
            this.Game.Components.Add(new GamerServicesComponent(this.Game)); 
        } 
        
        // INITIALIZE
        public override void Initialize()
        {
            // Assign gamepad states
            playerIndex = new PlayerIndex[4];
            // Fixed order, so checkState index i always belongs to the pad at playerIndex i and p1
            // can index both arrays.
            playerIndex[0] = PlayerIndex.One;
            playerIndex[1] = PlayerIndex.Two;
            playerIndex[2] = PlayerIndex.Three;
            playerIndex[3] = PlayerIndex.Four;

            checkState = new GamePadState[4];
            checkStateOld = new GamePadState[4];

            // Adding inGame component
            inGame = new InGame(this.Game);
            // Registered with Game.Components, while Update and Draw here also call it directly
            // with the active pad's states and this spriteBatch.
            this.Game.Components.Add(inGame);

            // Initialize game variables
            base.Initialize();
        }

        // LOADCONNENT
        protected override void LoadContent()
        {
            // Initialize spriteBatch
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Create in game instruction background
            instructionsBackgroundTex = Game.Content.Load<Texture2D>(@"Images\Misc\Instructions");
            instructionsBackground = new Background(instructionsBackgroundTex, Vector2.Zero);
            // Create the go back menu
            goBackMenuSelections = new string[1];
            goBackMenuSelections[0] = "Go Back";
            goBackMenu = new MenuHandler(FONTS.ARIAL, goBackMenuSelections, goBackMenuStringPosStart);
            goBackMenu.layerDepth = menuLayerDepth;

            // Create the buy now background
            buyNowMenuTex = Game.Content.Load<Texture2D>(@"Images\Misc\BuyNow");
            // Index 0 leaves the purchase screen; index 1 starts the sign-in check and marketplace
            // path in Update.
            buyNowMenuSelections = new string[2];
            buyNowMenuSelections[0] = "Go Back";
            buyNowMenuSelections[1] = "Purchase Game";
            buyNowBackground = new Background(buyNowMenuTex, buyNowBackgroundPos);
            // Create BUYNOW menu
            buyNowMenu = new MenuHandler(FONTS.ARIAL, buyNowMenuSelections,
                    buyNowMenuStringPosStart);
            buyNowMenu.layerDepth = menuLayerDepth;

            // Create the trial mode menu
            trialMenuSelections = new string[4];
            trialMenuSelections[0] = "Start Game";
            trialMenuSelections[1] = "Instructions";
            trialMenuSelections[2] = "Purchase Game";
            trialMenuSelections[3] = "Exit";
            trialMenu = new MenuHandler(FONTS.ARIAL, trialMenuSelections,
                    trialMenuStringPosStart);
            trialMenu.layerDepth = menuLayerDepth;

            // Create Mode Menu background
            modeMenuBackgroundTex = Game.Content.Load<Texture2D>(@"Images\Misc\TitleScreen");
            modeMenuBackground = new Background(modeMenuBackgroundTex, Vector2.Zero);
            // Create MODE menu
            modeMenuSelections = new string[3]; 
            modeMenuSelections[0] = "Start Game";
            modeMenuSelections[1] = "Instructions";
            modeMenuSelections[2] = "Exit";
            modeMenu = new MenuHandler(FONTS.ARIAL, modeMenuSelections, 
                    modeMenuStringPosStart);
            modeMenu.layerDepth = menuLayerDepth;

            // Create the "Press Start" sprite
            pressStartTex = Game.Content.Load<Texture2D>(@"Images\Test\PressStart");
            pressStart = new Sprite(pressStartTex);
            pressStart.sheetSize = pressStartSheetSize;
            pressStart.frameSize = pressStartFrameSize;
            pressStart.position = pressStartPosition;
            pressStart.startFrame = Point.Zero;
            pressStart.currentFrame = pressStart.startFrame;
            pressStart.endFrame = pressStart.sheetSize;
            pressStart.millisecondsPerFrame = pressStartMillisecondsPerFrame;
            pressStart.layerDepth = menuLayerDepth;

            // Create the gameWin background and menu
            gameWinTex = Game.Content.Load<Texture2D>(@"Images\Misc\GameWin");
            // Played once as the win screen opens, alongside the looped win music.
            roar = Game.Content.Load<SoundEffect>(@"Audio\Test\Roar");
            gameWinBack = new Background(gameWinTex, Vector2.Zero);
            // Depth ten times smaller than menuLayerDepth, so the backdrop and the win menu get
            // distinct sort keys.
            gameWinBack.layerDepth = 0.000001f;
            gameWinMenuSelections = new string[2];
            gameWinMenuSelections[0] = "Main Menu";
            gameWinMenuSelections[1] = "Exit Game as a Winner";
            gameWinMenu = new MenuHandler(FONTS.ARIAL, gameWinMenuSelections, 
                    gameWinMenuStringPosStart);
            gameWinMenu.layerDepth = menuLayerDepth;

            // Create win music player
            winMusic = Game.Content.Load<SoundEffect>(@"Audio\Test\Credits");
            // Looped instances rather than one-shot plays, so they can be stopped and restarted at
            // screen changes.
            winMusicPlayer = winMusic.CreateInstance();
            winMusicPlayer.IsLooped = true;

            musicTitle = Game.Content.Load<SoundEffect>(@"Audio\MusicTitle");
            musicTitlePlayer = musicTitle.CreateInstance();
            musicTitlePlayer.IsLooped = true;
        }
        
        public override void Update(GameTime gameTime)
        {
            // Read once per frame from the active pad and passed, together with stateOld, to
            // whichever screen is current.
            state = GamePad.GetState(playerIndex[p1]);
            switch (currentGameState)
            {
                case GameState.Intro:
                    currentGameState = GameState.Start;
                    break;
                case GameState.Start:
                    // Checked every frame, so the title loop restarts on its own whenever this
                    // screen is entered with it stopped.
                    if (musicTitlePlayer.State != SoundState.Playing)
                        musicTitlePlayer.Play();

                    // All four pads are polled because the active player is not known yet.
                    for (int i = 0; i < checkState.Length; i++)
                    {
                        checkState[i] = GamePad.GetState(playerIndex[i]);
                    }

                    for (int i = 0; i < checkState.Length; i++)
                    {
                        // DetectPlayer fires on a release, and the loop stops at the first match,
                        // so when two pads release in the same frame the lower index becomes p1.
                        if (DetectPlayer(checkState[i], checkStateOld[i]))
                        {
                            p1 = i;
                            // Entering the menus from the title always clears inGameBuyNow, so a
                            // purchase made from the menu later returns to the title screen.
                            inGameBuyNow = false;
                            currentGameState = GameState.MenuSelection;
                            break;
                        }
                    }

                    pressStart.UpdateLoop(gameTime);

                    // Read again at the end so the next frame's release test compares against this
                    // frame's buttons.
                    for (int i = 0; i < checkStateOld.Length; i++)
                    {
                        checkStateOld[i] = GamePad.GetState(playerIndex[i]);
                    }
                    break;
                case GameState.MenuSelection:
                    // IsTrialMode chooses between the four-item trial menu and the three-item full
                    // menu; both map indexes 0 and 1 the same way.
                    if (Guide.IsTrialMode)
                    {
                        if (trialMenu.Update(gameTime, state, stateOld))
                        {
                            if (trialMenu.selectedMenuItem == 0)
                            {
                                // Starting a game stops the title music and resets both the menu
                                // and InGame. It also sets inGameBuyNow, so a purchase made during
                                // play returns to the game.
                                musicTitlePlayer.Stop();
                                inGameBuyNow = true;
                                currentGameState = GameState.InGame;
                                trialMenu.Reset();
                                inGame.Reset();
                            }
                            else if (trialMenu.selectedMenuItem == 1)
                            {
                                currentGameState = GameState.Instructions;
                            }
                            else if (trialMenu.selectedMenuItem == 2)
                            {
                                inGameBuyNow = false;
                                // Purchase chosen from the menu: inGameBuyNow is false, so a
                                // successful purchase returns to the title screen instead of
                                // gameplay.
                                currentGameState = GameState.TrialBlock;
                            }
                            else if (trialMenu.selectedMenuItem == 3)
                            {
                                exit = true;
                            }
                        }
                    }
                    else
                    {
                        if (modeMenu.Update(gameTime, state, stateOld))
                        {
                            if (modeMenu.selectedMenuItem == 0)
                            {
                                musicTitlePlayer.Stop();
                                inGameBuyNow = true;
                                currentGameState = GameState.InGame;
                                modeMenu.Reset();
                                inGame.Reset();
                            }
                            else if (modeMenu.selectedMenuItem == 1)
                            {
                                currentGameState = GameState.Instructions;
                            }
                            else if (modeMenu.selectedMenuItem == 2)
                            {
                                exit = true;
                            }
                        }
                    }
                    break;
                case GameState.InGame:
                    // A false return from InGame.Update ends gameplay. Its flags are checked in
                    // this order: trialBlock, then gameWin, otherwise a plain return to the menu
                    // with title music.
                    if (!inGame.Update(gameTime, state, stateOld))
                    {
                        if (inGame.trialBlock)
                        {
                            inGameBuyNow = true;
                            currentGameState = GameState.TrialBlock;
                        }
                        else if (inGame.gameWin)
                        {
                            roar.Play();
                            winMusicPlayer.Play();
                            currentGameState = GameState.WinScreen;
                        }
                        else
                        {
                            musicTitlePlayer.Play();
                            inGameBuyNow = false;
                            currentGameState = GameState.MenuSelection;
                        }
                    }
                    // Checked every frame whatever InGame.Update returned.
                    if (inGame.exit) exit = true;
                    break;
                case GameState.Instructions:
                    // The only entry is Go Back at index 0, which returns to the menu.
                    if (goBackMenu.Update(gameTime, state, stateOld))
                    {
                        if (goBackMenu.selectedMenuItem == 0)
                            currentGameState = GameState.MenuSelection;
                    }
                    break;
                case GameState.TrialBlock:
                    if (buyNowMenu.Update(gameTime, state, stateOld))
                    {
                        if (buyNowMenu.selectedMenuItem == 0)
                        {
                            // Clears the error text and the global TRIAL_BLOCK flag and returns to
                            // the menu, even when the block came from gameplay.
                            errorNum = -1;
                            GENERAL.TRIAL_BLOCK = false;
                            currentGameState = GameState.MenuSelection;
                        }
                        else if (buyNowMenu.selectedMenuItem == 1)
                        {
                            // The reads are nested so each failure gets its own message. An
                            // exception from the signed-in read sets errorNum 0, and one from the
                            // privileges read sets 1. Both leave the state unchanged, so the buy
                            // screen stays up with the message.
                            bool b = false;
                            try
                            {
                                b = Gamer.SignedInGamers[playerIndex[p1]].
                                    IsSignedInToLive;
                                try
                                {
                                    b = Gamer.SignedInGamers[playerIndex[p1]].Privileges.
                                        AllowPurchaseContent;
                                    // The next state is set before the marketplace Guide is
                                    // opened. With inGameBuyNow set it resumes gameplay with
                                    // trialBlock cleared; otherwise it goes to the title screen.
                                    errorNum = -1;
                                    if (!inGameBuyNow)
                                        currentGameState = GameState.Start;
                                    else
                                    {
                                        inGame.trialBlock = false;
                                        currentGameState = GameState.InGame;
                                    }
                                    GENERAL.TRIAL_BLOCK = false;
                                    Guide.ShowMarketplace(playerIndex[p1]);
                                }
                                catch
                                {
                                    errorNum = 1;
                                }
                            }
                            catch
                            {
                                errorNum = 0;
                            }
                        }
                    }
                    // Runs every frame on this screen. Once the game is no longer in trial mode,
                    // for example after a completed purchase, it leaves on its own: to gameplay
                    // with trialBlock cleared if inGameBuyNow is set, otherwise to the menu.
                    if (!Guide.IsTrialMode)
                    {
                        if (!inGameBuyNow)
                            currentGameState = GameState.MenuSelection;
                        else
                        {
                            inGame.trialBlock = false;
                            currentGameState = GameState.InGame;
                        }
                    }
                    break;
                case GameState.WinScreen:
                    if (gameWinMenu.Update(gameTime, state, stateOld))
                    {
                        if (gameWinMenu.selectedMenuItem == 0)
                        {
                            // Swaps the win loop for the title loop before going back to the menu.
                            winMusicPlayer.Stop();
                            musicTitlePlayer.Play();
                            currentGameState = GameState.MenuSelection;
                        }
                        else exit = true;
                    }
                    break;
            }
            // Captured after the switch, so the next frame's menus receive this frame's buttons as
            // their previous state. If the Start screen just changed p1, this already reads the
            // new pad.
            stateOld = GamePad.GetState(playerIndex[p1]);
            base.Update(gameTime);
        }

        // CUSTOM METHODS------------------------------------------------
        private bool DetectPlayer(GamePadState state, GamePadState stateOld)
        {
            // True on the frame A or Start is let go, meaning it was pressed last frame and
            // released now. A button pressed and still held gives false until it is released.
            if (state.Buttons.A == ButtonState.Released && stateOld.Buttons.A == ButtonState.Pressed
                || state.Buttons.Start == ButtonState.Released && stateOld.Buttons.Start == ButtonState.Pressed)
                return true;
            else return false;
        }

        /// <summary>
        /// Edge test on B: true only on the frame B goes from not pressed to pressed.
        /// </summary>
        private bool DetectBack(GamePadState c1, GamePadState oldC1)
        {
            if (c1.Buttons.B == ButtonState.Pressed && oldC1.Buttons.B != ButtonState.Pressed)
            {
                return true;
            }
            else return false;
        }

        // DRAW
        public override void Draw(GameTime gameTime)
        {
            // The screen is cleared and one batch covers every screen. FrontToBack sorting means
            // each sprite's layerDepth, not the call order, decides the stacking.
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            switch (currentGameState)
            {
                case GameState.Intro:
                    break;
                case GameState.Start:
                    // The title screen reuses the menu background, with the animated press-start
                    // sprite drawn over it.
                    modeMenuBackground.Draw(gameTime, spriteBatch);
                    pressStart.Draw(gameTime, spriteBatch);
                    break;
                case GameState.MenuSelection:
                    modeMenuBackground.Draw(gameTime, spriteBatch);
                    // Same IsTrialMode test as Update, so the menu drawn is the one receiving
                    // input.
                    if (Guide.IsTrialMode) trialMenu.Draw(gameTime, spriteBatch);
                    else modeMenu.Draw(gameTime, spriteBatch);
                    break;
                case GameState.InGame:
                    // InGame draws into this already begun batch; End is called below after the
                    // switch.
                    inGame.Draw(gameTime, spriteBatch);
                    break;
                case GameState.Instructions:
                    instructionsBackground.Draw(gameTime, spriteBatch);
                    goBackMenu.Draw(gameTime, spriteBatch);
                    break;
                case GameState.TrialBlock:
                    buyNowBackground.Draw(gameTime, spriteBatch);
                    // errorNum from the last purchase attempt picks the message. The PlayerIndex
                    // enum name is joined into the text, giving for example "Controller One must
                    // be signed in".
                    if (errorNum == 0)
                    {
                        spriteBatch.DrawString(FONTS.SMALL_ARIAL, "Controller " +
                            playerIndex[p1] + " must be signed in" + "\r\nto buy game",
                            errorPos, Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 0.001f);
                    }
                    else if (errorNum == 1)
                    {
                        spriteBatch.DrawString(FONTS.SMALL_ARIAL, "Account privileges for Controller " +
                            playerIndex[p1] + "\r\nmust be set to allow game purchases",
                            errorPos, Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 0.001f);
                    }
                    // The buy menu is drawn in both the error and no-error cases.
                    buyNowMenu.Draw(gameTime, spriteBatch);
                    break;
                case GameState.WinScreen:
                    gameWinBack.Draw(gameTime, spriteBatch);
                    gameWinMenu.Draw(gameTime, spriteBatch);
                    break;
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
