/*
 * Drives GameEngine through real frames of the game's loop. Play makes a GameController, sets the
 * engine's currentGameState by reflection on the first scripted update, and then runs a test's
 * script of pad steps, each yielding the frames to wait after it. When the script runs out, the
 * Script component exits the game, Run returns, and the test reads the engine's private fields.
 * Guide.IsTrialMode is a process-wide static that defaults to true, so tests that clear it restore
 * it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Kolossus_Roar.GameStates;
using Kolossus_Roar.GameState.Stage4;
using Xunit;
using static Harness;

/// <summary>
/// The screens GameEngine runs, driven by a controller through the game's loop.
/// </summary>
[Collection("Game")]
public class EngineTests
{
    const int A = VirtualPad.A;

    /// <summary>Runs a game from the given screen with a script of pad steps; returns the engine.</summary>
    static object Play(string screen, Func<VirtualPad, object, IEnumerable<int>> script)
    {
        var game = New();
        // Pad1 is read only after New has made a GameController, whose platform starts SDL before
        // the virtual pad attaches.
        var pad = Pad1;
        Run(game, Steps());
        return Engine(game);

        IEnumerable<int> Steps()
        {
            var engine = Engine(game);
            // Steps is lazy, so this runs on the loop's first update; the two-frame wait lets the
            // chosen screen run before the first input.
            SetState(engine, "currentGameState", screen);
            yield return 2;
            foreach (var wait in script(pad, engine)) yield return wait;
        }
    }

    /// <summary>Pushes the stick down (or up, for negative times) and lets it go, once a time.</summary>
    static IEnumerable<int> Move(VirtualPad pad, int times)
    {
        // Positive times push the stick down, because Stick takes y up. Each push and each release
        // is held for VirtualPad.Hold frames, so each push counts as one menu move. For example,
        // times 2 gives four steps and two moves.
        for (int i = 0; i < Math.Abs(times); i++)
        {
            yield return pad.Stick(0, -Math.Sign(times));
            yield return pad.Stick(0, 0);
        }
    }

    static int Selected(object engine, string menu)
    {
        var m = Get<object>(engine, menu);
        return Get<int>(m, "selectedMenuItem");
    }

    [Fact]
    public void TrialMainMenuMovesTheHighlightAndChoosesPurchaseGame()
    {
        var engine = Play("MenuSelection", Script);
        // Two moves down from item 0 land on item 2, and A there leaves for TrialBlock.
        Assert.Equal(2, Selected(engine, "trialMenu"));
        Assert.Equal("TrialBlock", State(engine, "currentGameState"));

        IEnumerable<int> Script(VirtualPad pad, object engine)
        {
            foreach (var w in Move(pad, 2)) yield return w;
            yield return pad.Press(A);
            yield return pad.Release(A);
        }
    }

    [Fact]
    public void FullMainMenuStartsTheGameAtStage1()
    {
        // With trial mode off, the first menu item starts InGame at Stage1; finally restores the
        // default for later tests.
        Guide.IsTrialMode = false;
        try
        {
            var engine = Play("MenuSelection", Script);
            Assert.Equal("InGame", State(engine, "currentGameState"));
            Assert.Equal("Stage1", State(Get<InGame>(engine, "inGame"), "stage"));
        }
        finally { Guide.IsTrialMode = true; }

        IEnumerable<int> Script(VirtualPad pad, object engine)
        {
            yield return pad.Press(A);
            yield return pad.Release(A);
        }
    }

    [Fact]
    public void InstructionsOpenAndGoBackToTheMenu()
    {
        var seen = new List<string>();
        Play("MenuSelection", Script);
        Assert.Equal(new[] { "Instructions", "MenuSelection" }, seen);

        IEnumerable<int> Script(VirtualPad pad, object engine)
        {
            foreach (var w in Move(pad, 1)) yield return w;
            yield return pad.Press(A);
            yield return pad.Release(A);
            // States are read when the script resumes after the release's Hold frames, so the
            // engine has handled the press.
            seen.Add(State(engine, "currentGameState"));
            yield return pad.Press(A);
            yield return pad.Release(A);
            seen.Add(State(engine, "currentGameState"));
        }
    }

    [Fact]
    public void ExitClosesTheGame()
    {
        int frames = 0;
        var engine = Play("MenuSelection", Script);
        Assert.True(Get<bool>(engine, "exit"));
        // Fewer than 100 frames shows the game closed on its own; at 100 the script would end and
        // Script would call Exit instead.
        Assert.True(frames < 100);

        IEnumerable<int> Script(VirtualPad pad, object engine)
        {
            foreach (var w in Move(pad, 3)) yield return w;
            yield return pad.Press(A);
            yield return pad.Release(A);
            // The game closes by itself; the script would wait on otherwise.
            for (; frames < 100; frames++) yield return 1;
        }
    }

    [Fact]
    public void PurchaseWithNobodySignedInShowsTheMessageAndGoBackReturns()
    {
        var seen = new List<object>();
        Play("TrialBlock", Script);
        // With nobody signed in, choosing purchase keeps TrialBlock with errorNum 0; going up and
        // choosing again gives -1 and MenuSelection.
        Assert.Equal(new object[] { 0, "TrialBlock", -1, "MenuSelection" }, seen);

        IEnumerable<int> Script(VirtualPad pad, object engine)
        {
            foreach (var w in Move(pad, 1)) yield return w;
            yield return pad.Press(A);
            yield return pad.Release(A);
            seen.Add(Get<int>(engine, "errorNum"));
            seen.Add(State(engine, "currentGameState"));
            foreach (var w in Move(pad, -1)) yield return w;
            yield return pad.Press(A);
            yield return pad.Release(A);
            seen.Add(Get<int>(engine, "errorNum"));
            seen.Add(State(engine, "currentGameState"));
        }
    }

    [Fact]
    public void ClearingStage4OpensTheWinScreenWhoseMainMenuReturnsToTheMenu()
    {
        var seen = new List<string>();
        Play("InGame", Script);
        Assert.Equal(new[] { "WinScreen", "MenuSelection" }, seen);

        IEnumerable<int> Script(VirtualPad pad, object engine)
        {
            var inGame = Get<InGame>(engine, "inGame");
            var stage4 = Get<Stage4>(inGame, "stage4");
            // Forcing Stage4 with both nextStage and gameOver set stands for a cleared final
            // stage; two frames later the engine shows WinScreen.
            inGame.Reset();
            SetState(inGame, "stage", "Stage4");
            stage4.nextStage = stage4.gameOver = true;
            yield return 2;
            seen.Add(State(engine, "currentGameState"));
            yield return pad.Press(A);
            yield return pad.Release(A);
            seen.Add(State(engine, "currentGameState"));
        }
    }
}
