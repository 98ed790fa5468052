/*
 * Drives Stage1, alone or through the InGame state that hosts it, and checks the stage's public
 * flags and the private fields that Get reads by name. Begin resets Stage1 with a camera at the
 * origin and returns its player and walker pool. The wave test instead resets InGame, which sets
 * up the walkers itself. The expected counts treat each Frame(999) tick as 999 ms.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Camera;
using Kolossus_Roar.Characters;
using Kolossus_Roar.Enemies;
using Kolossus_Roar.GameStates;
using Kolossus_Roar.GameState.Stage1;
using Xunit;
using static Harness;

[Collection("Game")]
public class Stage1Tests
{
    static readonly GamePadState none = Pad();

    static (Stage1 stage, Camera2D camera, Player player, Walker[] walkers) Begin()
    {
        var game = Start();
        var stage = game.Components.OfType<Stage1>().Single();
        var camera = new Camera2D(game.graphics, Vector2.Zero);
        stage.Reset(camera);
        return (stage, camera, Get<Player>(stage, "player"), Get<Walker[]>(stage, "walkers"));
    }

    [Fact]
    public void ARoarExplodesAWalkerAndAWalkerTouchingKollosusEndsTheStage()
    {
        var (stage, camera, player, walkers) = Begin();
        // Killing the whole pool first leaves only the walkers placed by hand, so no other walker
        // can explode or reach Kollosus.
        foreach (var w in walkers) w.alive = false;
        walkers[0].Reset(player.position + new Vector2(200, 0));

        // Stick right plus a fresh A press starts the roar, and up to 60 idle frames wait for it
        // to reach the walker 200 px away.
        stage.Update(Frame(), camera, Pad(1, 0, Buttons.A), none);
        for (int i = 0; i < 60 && !walkers[0].explode; i++)
            stage.Update(Frame(), camera, none, none);
        Assert.True(walkers[0].explode);
        Assert.True(walkers[0].alive);
        Assert.False(stage.gameOver);

        // The explosion plays, then the walker is gone by itself.
        for (int i = 0; i < 40; i++)
            stage.Update(Frame(), camera, none, none);
        Assert.False(walkers[0].alive);

        // A walker 30 px to his left overlaps him at once, so one frame sets gameOver without
        // nextStage.
        walkers[1].Reset(player.position + new Vector2(-30, 0));
        stage.Update(Frame(), camera, none, none);
        Assert.True(stage.gameOver);
        Assert.False(stage.nextStage);
    }

    [Fact]
    public void WavesComeEveryFiveSecondsAndClearingTheLastLeadsThroughTheCutsceneToStage2()
    {
        var game = Start();
        var inGame = game.Components.OfType<InGame>().Single();
        var stage = game.Components.OfType<Stage1>().Single();
        inGame.Reset();
        var walkers = Get<Walker[]>(stage, "walkers");
        Assert.Equal(10, walkers.Count(w => w.alive));

        // Five ticks make 4995 ms, short of the first 5 s wave; the sixth, at 5994 ms, adds three
        // walkers to the ten.
        for (int i = 0; i < 5; i++) inGame.Update(Frame(999), none, none);
        Assert.Equal(10, walkers.Count(w => w.alive));
        inGame.Update(Frame(999), none, none);
        Assert.Equal(13, walkers.Count(w => w.alive));
        inGame.Update(Frame(999), none, none);

        // With every walker dead the stage goes on until the last wave has come, at 30 s.
        while (!stage.nextStage)
        {
            // The 32000 ms bound makes the loop fail instead of spinning forever if nextStage
            // never comes.
            Assert.True(Get<int>(stage, "difficultyTimer") < 32000);
            foreach (var w in walkers) w.alive = false;
            inGame.Update(Frame(999), none, none);
        }
        Assert.True(Get<int>(stage, "difficultyTimer") >= 30000);

        // Eight more 999 ms ticks cover the cutscene, after which InGame's stage is Stage2.
        for (int i = 0; i < 8; i++) inGame.Update(Frame(999), none, none);
        Assert.Equal("Stage2", State(inGame, "stage"));
    }

    [Fact]
    public void SpritesLowerOnTheFloorDrawInFront()
    {
        var (stage, camera, player, walkers) = Begin();
        foreach (var w in walkers) w.alive = false;
        walkers[0].Reset(player.position + new Vector2(-300, 100));
        walkers[1].Reset(player.position + new Vector2(300, -60));
        walkers[2].Reset(player.position + new Vector2(300, 40));

        stage.Update(Frame(), camera, none, none);

        // Relative to the player the walkers stand at Y -60, +40 and +100, and layerDepth rises in
        // the same order as Y.
        Assert.True(walkers[1].layerDepth < player.layerDepth);
        Assert.True(player.layerDepth < walkers[2].layerDepth);
        Assert.True(walkers[2].layerDepth < walkers[0].layerDepth);

        // One frame later the lowest rises past two sprites before it in the list.
        walkers[0].position.Y -= 130;
        stage.Update(Frame(), camera, none, none);
        Assert.True(walkers[1].layerDepth < walkers[0].layerDepth);
        Assert.True(walkers[0].layerDepth < player.layerDepth);
        Assert.True(player.layerDepth < walkers[2].layerDepth);
    }
}
