/*
 * Runs a fresh game through Run with a scripted virtual pad and records the engine's
 * currentGameState after each step. The state stays on Start through ten frames and while Start is
 * held, and becomes MenuSelection only once Start is released.
 */
using System.Collections.Generic;
using Xunit;
using static Harness;

[Collection("Game")]
public class StartScreenTests
{
    [Fact]
    public void StartPressedAndReleasedOpensTheTrialMainMenu()
    {
        var game = New();
        var pad = Pad1;
        var seen = new List<string>();
        Run(game, Script());
        Assert.Equal(new[] { "Start", "Start", "MenuSelection" }, seen);

        IEnumerable<int> Script()
        {
            var engine = Engine(game);
            yield return 10;
            seen.Add(State(engine, "currentGameState"));
            yield return pad.Press(VirtualPad.Start);
            seen.Add(State(engine, "currentGameState"));
            yield return pad.Release(VirtualPad.Start);
            seen.Add(State(engine, "currentGameState"));
        }
    }
}
