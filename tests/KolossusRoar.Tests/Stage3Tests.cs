/*
 * Drives Stage3's boss fight through whole frames and reads the boss, asteroid and health bar from
 * private fields with Get. BounceIntoBoss sets up one hit: it raises the shield, puts the boss
 * just over the bubble and drops the asteroid onto it. It then runs frames until the asteroid is
 * gone. Frame(999) ticks move the boss's timers in near-second steps.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Camera;
using Kolossus_Roar.GameState.Stage3;
using Kolossus_Roar.ObjectGeneration;
using Xunit;
using static Harness;

[Collection("Game")]
public class Stage3Tests
{
    static readonly GamePadState none = Pad(), holdA = Pad(0, 0, Buttons.A);

    static (Stage3 stage, Camera2D camera, Boss boss, Asteroid asteroid) Begin()
    {
        var game = Start();
        var stage = game.Components.OfType<Stage3>().Single();
        var camera = new Camera2D(game.graphics, Vector2.Zero);
        stage.Reset(camera);
        return (stage, camera, Get<Boss>(stage, "boss"), Get<Asteroid>(stage, "asteroid"));
    }

    /// <summary>Drops the asteroid onto the raised shield under the boss and lets it fly.</summary>
    static void BounceIntoBoss(Stage3 stage, Camera2D camera, Boss boss, Asteroid asteroid)
    {
        var bubble = stage.player.bubble;
        // A held A, down in both the current and previous state, raises the shield before the
        // asteroid arrives.
        stage.Update(Frame(), camera, holdA, holdA);
        boss.position.X = bubble.position.X + 20;
        asteroid.SetAsteroid();
        // The asteroid sits 35 px into the bubble with its bottom 4 px below the bubble's top, so
        // they already overlap on the next frame.
        asteroid.position = new Vector2(bubble.position.X + 35, bubble.position.Y - asteroid.frameSize.Y + 4);
        for (int i = 0; i < 60 && asteroid.alive; i++)
            stage.Update(Frame(), camera, holdA, holdA);
    }

    [Fact]
    public void AsteroidsBouncedOffTheShieldIntoTheBossKillItAndTheTeaserEndsTheStage()
    {
        var (stage, camera, boss, asteroid) = Begin();
        var healthBar = Get<Background>(stage, "bossHealthBar");

        BounceIntoBoss(stage, camera, boss, asteroid);
        Assert.True(stage.player.bubble.alive);
        Assert.Equal(10, boss.healthCur);
        // The expected width puts the full bar at 500 px over 11 health, so 10 health gives 10 *
        // 500 / 11 = 454 in integer division.
        Assert.Equal(10 * 500 / 11, healthBar.textureImageRect.Width);

        boss.healthCur = 1;
        // A 999 ms tick passes after the first hit, since a hit during recovery costs nothing, as
        // the last test shows.
        stage.Update(Frame(999), camera, holdA, holdA);
        BounceIntoBoss(stage, camera, boss, asteroid);
        Assert.Equal(0, boss.healthCur);
        Assert.False(stage.nextStage);

        // Reaching 0 health does not set nextStage at once; four 999 ms ticks later the boss is
        // gone and nextStage is on.
        for (int i = 0; i < 4; i++) stage.Update(Frame(999), camera, none, none);
        Assert.False(boss.alive);
        Assert.True(stage.nextStage);
        for (int i = 0; i < 6; i++) stage.Update(Frame(999), camera, none, none);
        Assert.True(stage.gameOver);
    }

    [Fact]
    public void ABossLaserMeetingKollosusEndsTheStage()
    {
        var (stage, camera, boss, asteroid) = Begin();
        // The boss fires every 2 s.
        for (int i = 0; i < 3; i++) stage.Update(Frame(999), camera, none, none);
        // Three ticks are 2997 ms, past the 2 s firing time.
        Assert.True(boss.lasers[0].alive);
        for (int i = 0; i < 200 && !stage.gameOver; i++)
        {
            boss.lasers[0].laserLeft.position.X = stage.player.position.X + 10;
            // The laser's left part is moved onto Kollosus each frame, and the asteroid is cleared
            // so it cannot meet the laser or the boss first.
            asteroid.alive = false;
            stage.Update(Frame(), camera, none, none);
        }
        Assert.True(stage.gameOver);
        Assert.False(stage.nextStage);
    }

    [Fact]
    public void TheShieldBouncesAsteroidsTowardTheSideTheyHitIt()
    {
        var (stage, camera, boss, asteroid) = Begin();
        var player = stage.player;
        stage.Update(Frame(), camera, holdA, holdA);
        var bubble = player.bubble;
        int width = asteroid.frameSize.X;
        // Gives the asteroid X that puts its center offset px from the bubble's center; both
        // halves use integer division.
        float Center(float offset) => bubble.position.X + bubble.frameSize.X / 2 - width / 2 + offset;

        Assert.Equal(0, player.BounceXPercent(Center(0), width), 2);
        // The expected values scale a ±0.8 maximum by the offset over 121 px on the right and 206
        // px on the left. So +60 gives about 0.397, -60 gives about -0.233, and an asteroid just
        // touching the bubble's left edge gives -0.8, each checked to two decimals.
        Assert.Equal(0.8f * 60 / 121, player.BounceXPercent(Center(60), width), 2);
        Assert.Equal(-0.8f * 60 / (121 + 85), player.BounceXPercent(Center(-60), width), 2);
        Assert.Equal(-0.8f, player.BounceXPercent(bubble.position.X - width, width), 2);
    }

    [Fact]
    public void EachHitCostsTheBossOneHealthAndAHitWhileItRecoversCostsNothing()
    {
        var (stage, camera, boss, asteroid) = Begin();
        boss.Hit();
        boss.Hit();
        Assert.Equal(10, boss.healthCur);
        boss.Update(Frame(999));
        boss.Update(Frame(999));
        boss.Hit();
        // Two 999 ms updates end the recovery, so the third hit costs one more.
        Assert.Equal(9, boss.healthCur);
    }
}
