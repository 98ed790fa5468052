/*
 * Tests InGame by calling its Update directly on a started GameController rather than running the
 * loop, so each call is one frame of 16 milliseconds, or 300 where a delay must pass. Press gives
 * the chosen pad state with an idle state as the last argument. Its bool result is checked: true
 * while play goes on, false in the cases shown where a choice leaves InGame. Screens are reached
 * by setting the stages' gameOver and nextStage flags by hand.
 */
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.GameStates;
using Kolossus_Roar.GameState.Stage1;
using Kolossus_Roar.GameState.Stage2;
using Xunit;
using static Harness;

[Collection("Game")]
public class InGameTests
{
    static readonly GamePadState none = Pad();

    static bool Press(InGame inGame, GamePadState state) => inGame.Update(Frame(), state, none);

    [Fact]
    public void StartPausesAndThePauseMenuShowsInstructionsAndResumes()
    {
        var game = Start();
        var inGame = game.Components.OfType<InGame>().Single();
        var player = Get<Kolossus_Roar.Characters.Player>(game.Components.OfType<Stage1>().Single(), "player");
        inGame.Reset();

        Assert.True(Press(inGame, Pad(0, 0, Buttons.Start)));
        Assert.True(Get<bool>(inGame, "pause"));
        var x = player.position.X;
        // Both pad arguments hold the stick right; while paused the player must not move.
        inGame.Update(Frame(), Pad(1, 0), Pad(1, 0));
        Assert.Equal(x, player.position.X);

        // Pad(0, -1) is down in GamePadState's y-up axes, so it moves the pause menu one item to
        // instructions; A opens them and A again closes them.
        Press(inGame, Pad(0, -1));
        Press(inGame, Pad(0, 0, Buttons.A));
        Assert.True(Get<bool>(inGame, "instructionsShow"));
        Press(inGame, Pad(0, 0, Buttons.A));
        Assert.False(Get<bool>(inGame, "instructionsShow"));

        Press(inGame, Pad(0, 1));
        Press(inGame, Pad(0, 0, Buttons.A));
        Assert.False(Get<bool>(inGame, "pause"));
        inGame.Update(Frame(), Pad(1, 0), Pad(1, 0));
        Assert.True(player.position.X > x);
    }

    [Fact]
    public void GameOverContinuesWhileLivesRemainThenRestartsAtStage1WithLivesRefilled()
    {
        var game = Start();
        var inGame = game.Components.OfType<InGame>().Single();
        var stage1 = game.Components.OfType<Stage1>().Single();
        var stage2 = game.Components.OfType<Stage2>().Single();
        inGame.Reset();

        // A held A does not choose before gameOverMill has passed.
        stage1.gameOver = true;
        Press(inGame, none);
        Assert.True(Press(inGame, Pad(0, 0, Buttons.A)));
        Assert.Equal(2, Get<int>(inGame, "lives"));
        Assert.True(Get<bool>(inGame, "gameOverScreen"));

        // The 300 millisecond frame lets the game-over delay pass, so A now chooses continue and
        // clears stage1.gameOver.
        inGame.Update(Frame(300), none, none);
        Press(inGame, Pad(0, 0, Buttons.A));
        Assert.False(Get<bool>(inGame, "gameOverScreen"));
        Assert.False(stage1.gameOver);

        SetState(inGame, "stage", "Stage2");
        // Stage2 gets a fresh camera before each forced game over, and each costs one life, 1 then
        // 0. Continuing with none left goes back to Stage1 with lives refilled to 3.
        for (int lives = 1; lives >= 0; lives--)
        {
            stage2.Reset(new Kolossus_Roar.Camera.Camera2D(game.graphics, default));
            stage2.gameOver = true;
            Press(inGame, none);
            Assert.Equal(lives, Get<int>(inGame, "lives"));
            inGame.Update(Frame(300), none, none);
            Press(inGame, Pad(0, 0, Buttons.A));
            Assert.False(Get<bool>(inGame, "gameOverScreen"));
        }
        Assert.Equal("Stage1", State(inGame, "stage"));
        Assert.Equal(3, Get<int>(inGame, "lives"));
    }

    [Fact]
    public void GameOverMenuLeavesForTheMainMenuOrExits()
    {
        var game = Start();
        var inGame = game.Components.OfType<InGame>().Single();
        var stage1 = game.Components.OfType<Stage1>().Single();
        inGame.Reset();
        stage1.gameOver = true;
        Press(inGame, none);
        inGame.Update(Frame(300), none, none);

        Press(inGame, Pad(0, -1));
        // One step down and A leaves for the main menu: Update returns false and exit stays false.
        Assert.False(Press(inGame, Pad(0, 0, Buttons.A)));
        Assert.False(inGame.exit);

        // Leaving resets the menu to its first item and the input delay.
        inGame.Update(Frame(300), none, none);
        Press(inGame, Pad(0, -1));
        Press(inGame, Pad(0, -1));
        Press(inGame, Pad(0, 0, Buttons.A));
        Assert.True(inGame.exit);
    }

    [Fact]
    public void ClearingStage2StopsATrialAtThePurchaseScreenAndTakesTheFullGameToStage3()
    {
        var game = Start();
        var inGame = game.Components.OfType<InGame>().Single();
        var stage2 = game.Components.OfType<Stage2>().Single();
        inGame.Reset();
        SetState(inGame, "stage", "Stage2");
        stage2.gameOver = stage2.nextStage = true;

        // In trial mode, clearing Stage2 stops at the purchase screen. With trialBlock cleared and
        // trial mode off, the next frame moves on to Stage3.
        Assert.False(Press(inGame, none));
        Assert.True(inGame.trialBlock);

        Guide.IsTrialMode = false;
        try
        {
            inGame.trialBlock = false;
            Assert.True(Press(inGame, none));
            Assert.Equal("Stage3", State(inGame, "stage"));
        }
        finally { Guide.IsTrialMode = true; }
    }
}
