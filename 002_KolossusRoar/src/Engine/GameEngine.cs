using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Kolossus_Roar.Menu;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.GameStates;
using Kolossus_Roar.Global_Variables;

namespace Kolossus_Roar.Engine
{
    /// <summary>
    /// Drives the whole screen flow: picks the first controller to release A or Start, then routes
    /// that pad's input to the menu, game, instructions or purchase screen.
    /// </summary>
    class GameEngine : DrawableGameComponent
    {
        int errorNum = -1;
        Vector2 errorPos = new Vector2(400, 300);

        public bool exit = false;

        GamePadState state;
        GamePadState stateOld;
        /// <summary>
        /// A default GamePadButtons has every button released.
        /// </summary>
        GamePadButtons allReleasedState = new GamePadButtons();

        PlayerIndex[] playerIndex;
        GamePadState[] checkState;
        GamePadState[] checkStateOld;

        /// <summary>
        /// Index into playerIndex of the controller that claimed the game; -1 until one does, and
        /// every read of state is guarded by p1 &gt;= 0.
        /// </summary>
        int p1;

        SpriteBatch spriteBatch;

        SignedInGamer signedInGamer;
        GamerServicesComponent gamerServicesComponent;

        Sprite pressStart;
        Texture2D pressStartTex;
        Point pressStartSheetSize = new Point(1, 0);
        Point pressStartFrameSize = new Point(278, 31);
        Vector2 pressStartPosition = new Vector2(500, 450);
        int pressStartMillisecondsPerSecond = 300;

        enum GameState
        {
            Intro,
            Start,
            MenuSelection,
            InGame,
            Instructions,
            TrialBlock,
            Error
        }

        GameState currentGameState = GameState.Intro;
        GameState lastGameState;

        InGame inGame;

        Background modeMenuBackground;
        Texture2D modeMenuBackgroundTex;
        MenuHandler modeMenu;
        string[] modeMenuSelections;
        Point modeMenuStringPosStart = new Point(620, 450);

        Background instructionsBackground;
        Texture2D instructionsBackgroundTex;

        MenuHandler goBackMenu;
        string[] goBackMenuSelections;
        Point goBackMenuStringPosStart = new Point(800, 600);

        MenuHandler backMenu;
        string[] backMenuSelections;
        Point backNowMenuStringPosStart = new Point(600, 400);

        MenuHandler buyNowMenu;
        Texture2D buyNowMenuTex;
        string[] buyNowMenuSelections;
        Point buyNowMenuStringPosStart = new Point(600, 400);
        Background buyNowBackground;
        Vector2 buyNowBackgroundPos = Vector2.Zero;


        public GameEngine(Game game) : base(game)
        {
            // Gamer services must be registered as a component before Guide or SignedInGamers are
            // used in the purchase screen.
            base.Game.Components.Add(new GamerServicesComponent(Game));
        }

        public override void Initialize()
        {
            playerIndex = new PlayerIndex[4];
            playerIndex[0] = PlayerIndex.One;
            playerIndex[1] = PlayerIndex.Two;
            playerIndex[2] = PlayerIndex.Three;
            playerIndex[3] = PlayerIndex.Four;

            // -1 means no controller has claimed the game, so state and stateOld stay default
            // until Start picks one.
            p1 = -1;

            checkState = new GamePadState[4];
            checkStateOld = new GamePadState[4];

            // Added to Components so the framework initializes it, but its Update and Draw
            // overloads with extra arguments are called only from here.
            inGame = new InGame(base.Game);
            base.Game.Components.Add(inGame);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(base.GraphicsDevice);

            instructionsBackgroundTex = base.Game.Content.Load<Texture2D>("Images\\Test\\Background");
            instructionsBackground = new Background(instructionsBackgroundTex, Vector2.Zero);
            goBackMenuSelections = new string[1];
            goBackMenuSelections[0] = "Go Back";
            goBackMenu = new MenuHandler(FONTS.ARIAL, goBackMenuSelections, goBackMenuStringPosStart);

            buyNowMenuTex = base.Game.Content.Load<Texture2D>("Images\\Test\\Background");
            buyNowMenuSelections = new string[2];
            buyNowMenuSelections[0] = "Go Back";
            buyNowMenuSelections[1] = "Purchase Game";
            buyNowBackground = new Background(buyNowMenuTex, buyNowBackgroundPos);
            buyNowMenu = new MenuHandler(FONTS.ARIAL, buyNowMenuSelections, buyNowMenuStringPosStart);


            modeMenuBackgroundTex = base.Game.Content.Load<Texture2D>("Images\\Test\\Background");
            modeMenuBackground = new Background(modeMenuBackgroundTex, Vector2.Zero);
            modeMenuSelections = new string[3];
            modeMenuSelections[0] = "WOOOOAAAAHHHHH!!!!!";
            modeMenuSelections[1] = "Instructions";
            modeMenuSelections[2] = "Exit";
            modeMenu = new MenuHandler(FONTS.ARIAL, modeMenuSelections, modeMenuStringPosStart);

            pressStartTex = base.Game.Content.Load<Texture2D>("Images\\Test\\PressStart");
            pressStart = new Sprite(pressStartTex);
            pressStart.sheetSize = pressStartSheetSize;
            pressStart.frameSize = pressStartFrameSize;
            pressStart.position = pressStartPosition;
            pressStart.startFrame = Point.Zero;
            pressStart.currentFrame = pressStart.startFrame;
            pressStart.endFrame = pressStart.sheetSize;
            pressStart.millisecondsPerFrame = pressStartMillisecondsPerSecond;

        }


        public override void Update(GameTime gameTime)
        {
            // Read before the switch so every menu sees this frame's pad next to last frame's
            // stateOld, which is refreshed at the end of Update.
            if (p1 >= 0)
                state = GamePad.GetState(playerIndex[p1]);
            switch (currentGameState)
            {
                case GameState.Intro:
                    // Intro lasts exactly one frame and draws nothing.
                    currentGameState = GameState.Start;
                    break;

                case GameState.Start:
                    // All four pads are polled because no controller owns the game yet.
                    for (int i = 0; i < checkState.Length; i++)
                        checkState[i] = GamePad.GetState(playerIndex[i]);
                    for (int i = 0; i < checkState.Length; i++)
                    {
                        //If controller starts game
                        if (DetectPlayer(checkState[i], checkStateOld[i]))
                        {
                            // The first pad in order One to Four wins if several release in the
                            // same frame.
                            p1 = i;
                            currentGameState = GameState.MenuSelection;
                            break;
                        }
                    }
                    pressStart.UpdateLoop(gameTime);

                    // Refreshed every frame in Start so DetectPlayer always compares consecutive
                    // frames.
                    for (int i = 0; i < checkStateOld.Length; i++)
                        checkStateOld[i] = GamePad.GetState(playerIndex[i]);
                    break;


                case GameState.MenuSelection:
                    if (modeMenu.Update(gameTime, state, stateOld))
                    {
                        if (modeMenu.selectedMenuItem == 0)//play
                        {
                            currentGameState = GameState.InGame;
                            // Reset puts the highlight back on item 0 for the next visit to this
                            // menu.
                            modeMenu.Reset();
                        }
                        else if (modeMenu.selectedMenuItem == 1)//instructions
                        {
                            modeMenu.Reset();
                            currentGameState = GameState.Instructions;
                        }
                        else if (modeMenu.selectedMenuItem == 2)//exit
                            exit = true;
                    }
                    break;

                case GameState.InGame:
                    // A false return from the game hands control back to the menu.
                    if (inGame.Update(gameTime, state, stateOld) == false)
                    {
                        inGame.Reset();
                        currentGameState = GameState.MenuSelection;
                    }
                    break;


                case GameState.Instructions:
                    if (goBackMenu.Update(gameTime, state, stateOld))
                        if (goBackMenu.selectedMenuItem == 0)
                            currentGameState = GameState.MenuSelection;
                    break;

                case GameState.TrialBlock:
                    if (buyNowMenu.Update(gameTime, state, stateOld))
                    {
                        if (buyNowMenu.selectedMenuItem == 0)
                        {
                            // Going back clears the block flag and any shown error, then resumes
                            // the screen that was interrupted.
                            errorNum = -1;
                            GENERAL.TRIAL_BLOCK = false;
                            currentGameState = lastGameState;
                        }
                        else if (buyNowMenu.selectedMenuItem == 1)
                        {
                            bool error = false;
                            //Determine if it is signed in
                            try
                            {
                                // An exception here means the pad has no signed-in gamer, shown as
                                // error 0; the assigned flag itself is not checked.
                                error = Gamer.SignedInGamers[playerIndex[p1]].IsSignedInToLive;
                                //Determine if the account is allowed to buy
                                try
                                {
                                    // An exception reading privileges shows error 1; the block is
                                    // lifted and the store opens only when both reads succeed.
                                    error = Gamer.SignedInGamers[playerIndex[p1]].Privileges.AllowPurchaseContent;
                                    errorNum = -1;
                                    currentGameState = lastGameState;
                                    
                                    GENERAL.TRIAL_BLOCK = false;
                                    // Opens the store for the controller that owns the game.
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
                    break;
            }
            // Checked after the switch so a block raised during this frame interrupts whichever
            // screen is current; lastGameState records where to return.
            if (GENERAL.TRIAL_BLOCK == true && currentGameState != GameState.TrialBlock)
            {
                lastGameState = currentGameState;
                currentGameState = GameState.TrialBlock;
            }
            // Saved last so the next frame's menus detect edges against this frame's buttons.
            if (p1 >= 0)
                stateOld = GamePad.GetState(playerIndex[p1]);
            base.Update(gameTime);
        }


        private bool DetectPlayer(GamePadState state, GamePadState stateOld)
        {
            // Fires on release, not press, so the press that claims a controller is not also seen
            // as an A press by the menu in the next frame.
            if ((state.Buttons.A == ButtonState.Released && stateOld.Buttons.A == ButtonState.Pressed)
                || (state.Buttons.Start == ButtonState.Released && stateOld.Buttons.Start == ButtonState.Pressed))
                return true;
            else
                return false;
        }

        private bool DetectBack(GamePadState c1, GamePadState oldC1)
        {
            // True only on the frame B goes down.
            if (c1.Buttons.B == ButtonState.Pressed && oldC1.Buttons.B == ButtonState.Released)
            {
                return true;
            }
            else
                return false;
        }

        public override void Draw(GameTime gameTime)
        {
            base.GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();

            switch (currentGameState)
            {
                case GameState.Intro:
                    break;

                case GameState.Start:
                    modeMenuBackground.Draw(gameTime, spriteBatch);
                    pressStart.Draw(gameTime, spriteBatch);
                    break;

                case GameState.MenuSelection:
                    modeMenuBackground.Draw(gameTime, spriteBatch);
                    modeMenu.Draw(gameTime, spriteBatch);
                    break;

                case GameState.InGame:
                    inGame.Draw(gameTime, spriteBatch);
                    break;

                case GameState.Instructions:
                    instructionsBackground.Draw(gameTime, spriteBatch);
                    goBackMenu.Draw(gameTime, spriteBatch);
                    break;

                case GameState.TrialBlock:
                    buyNowBackground.Draw(gameTime, spriteBatch);
                    if (errorNum == 0)
                    {
                        // Only reachable after a controller was chosen, so p1 is a valid index
                        // here.
                        spriteBatch.DrawString(FONTS.ARIAL, "Controller " + playerIndex[p1] + " must be signed in to buy game", errorPos, Color.Red);
                    }
                    else if (errorNum == 1)
                    {
                        spriteBatch.DrawString(FONTS.ARIAL, "      Account privileges for Controller " + playerIndex[p1] + "\r\n      must be set to allow game purchases", errorPos, Color.Red);
                    }
                    buyNowMenu.Draw(gameTime, spriteBatch);
                    break;
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }

    }
}
