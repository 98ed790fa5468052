using System.Collections.Generic;
using Kolossus_Roar.Engine;
using Xunit;

[Collection("Game")]
public class StartScreenTests
{
    [Fact]
    public void StartPressedAndReleasedOpensTheTrialMainMenu()
    {
        var game = Harness.New();
        using var pad = new VirtualPad();
        var seen = new List<string>();
        Harness.Run(game, Script());
        Assert.Equal(new[] { "Start", "Start", "MenuSelection" }, seen);

        IEnumerable<int> Script()
        {
            var engine = Harness.Get<object>(game, "gameEngine");
            yield return 10;
            seen.Add(Harness.State(engine, "currentGameState"));
            yield return pad.Press(VirtualPad.Start);
            seen.Add(Harness.State(engine, "currentGameState"));
            yield return pad.Release(VirtualPad.Start);
            seen.Add(Harness.State(engine, "currentGameState"));
        }
    }
}
