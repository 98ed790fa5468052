/*
 * Drives Stage4's platform fight and boss, reading the player, boss and health bar through Get.
 * Begin resets the stage with a camera at the origin. Heights are top-left positions: 635 and 435
 * are the floor and platform lines, and 82 is subtracted for Kollosus standing on them. One test
 * renders a full 1280x720 frame and reads pixels back.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Camera;
using Kolossus_Roar.GameState.Stage4;
using Kolossus_Roar.ObjectGeneration;
using Xunit;
using static Harness;

[Collection("Game")]
public class Stage4Tests
{
    static readonly GamePadState none = Pad(), holdA = Pad(0, 0, Buttons.A), pressX = Pad(0, 0, Buttons.X);

    static (Stage4 stage, Camera2D camera, Player player, Boss boss) Begin()
    {
        var game = Start();
        var stage = game.Components.OfType<Stage4>().Single();
        var camera = new Camera2D(game.graphics, Vector2.Zero);
        stage.Reset(camera);
        return (stage, camera, Get<Player>(stage, "player"), Get<Boss>(stage, "boss"));
    }

    [Fact]
    public void RoarsFromAPlatformKillTheBossAndItsDeathPlaysTheMonologue()
    {
        var (stage, camera, player, boss) = Begin();
        var healthBar = Get<Background>(stage, "bossHealthBar");
        // Standing on the platform at X 1000 with 2 health left, the boss needs two roars.
        player.position = new Vector2(1000, 435 - 82);
        boss.healthCur = 2;

        for (int i = 0; i < 200 && !stage.nextStage; i++)
        {
            // X is pressed afresh every 20th frame, previous state none, and no frame may set
            // gameOver along the way.
            stage.Update(Frame(), camera, i % 20 == 0 ? pressX : none, none);
            Assert.False(stage.gameOver);
            if (boss.healthCur == 1) Assert.Equal(5, healthBar.textureImageRect.Width);
        }
        Assert.False(boss.alive);
        Assert.True(stage.nextStage);

        // The death monologue runs 15 ticks without ending the stage; the 16th sets gameOver.
        for (int i = 0; i < 15; i++) stage.Update(Frame(999), camera, none, none);
        Assert.False(stage.gameOver);
        stage.Update(Frame(999), camera, none, none);
        Assert.True(stage.gameOver);
    }

    [Fact]
    public void TheBossHealthBarShowsAboveTheBackground()
    {
        var (stage, camera, _, _) = Begin();
        var device = stage.GraphicsDevice;
        var bar = new Color[1];
        // The bar texture's top-left texel is the colour the screen should show where the bar is
        // drawn.
        Get<Texture2D>(stage, "bossHealthBarTex").GetData(0, new Rectangle(0, 0, 1, 1), bar, 0, 1);
        var target = new RenderTarget2D(device, 1280, 720);
        var spriteBatch = new SpriteBatch(device);
        // Drawn as GameEngine draws a frame: one batch, FrontToBack.
        device.SetRenderTarget(target);
        // Under FrontToBack the layer depths, not the draw order, decide whether the bar or the
        // background wins each pixel.
        spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
        stage.Draw(Frame(), spriteBatch, camera);
        spriteBatch.End();
        device.SetRenderTarget(null);
        var screen = new Color[1280 * 720];
        target.GetData(screen);

        // Pixels are indexed as y * 1280 + x. The bar must cover (400, 72) and (899, 121) but not
        // (900, 121), so it ends at x 899.
        Assert.Equal(bar[0], screen[72 * 1280 + 400]);
        Assert.Equal(bar[0], screen[121 * 1280 + 899]);
        Assert.NotEqual(bar[0], screen[121 * 1280 + 900]);
    }

    [Fact]
    public void TouchingTheBossEndsTheStage()
    {
        var (stage, camera, player, boss) = Begin();
        // One frame with the boss 150 px left of and 100 px above him is enough to end the stage
        // as a loss.
        boss.position = player.position - new Vector2(150, 100);
        stage.Update(Frame(), camera, none, none);
        Assert.True(stage.gameOver);
        Assert.False(stage.nextStage);
    }

    [Fact]
    public void AJumpLandsOnAPlatformAndWalkingOffItFallsToTheFloor()
    {
        var (stage, camera, player, boss) = Begin();
        // The boss is moved to X 600 so it cannot touch him during the jumps.
        boss.position.X = 600;
        player.position.X = 150;
        float floor = 635 - 82, platform = 435 - 82;

        float top = floor;
        // A fresh A press every frame, stopping once he stands at platform height. top records the
        // highest point, which must pass above the platform before he lands.
        for (int i = 0; i < 200 && player.position.Y != platform; i++)
        {
            stage.Update(Frame(), camera, holdA, none);
            top = System.Math.Min(top, player.position.Y);
        }
        Assert.True(top < platform);
        Assert.Equal(platform, player.position.Y);

        for (int i = 0; i < 30; i++) stage.Update(Frame(), camera, none, none);
        Assert.Equal(platform, player.position.Y);

        for (int i = 0; i < 200 && player.position.Y != floor; i++)
            stage.Update(Frame(), camera, Pad(1, 0), none);
        // Walking right takes him past X 316, where the platform ends, and he drops back to the
        // floor.
        Assert.True(player.position.X > 128 + 188);
        Assert.Equal(floor, player.position.Y);

        // Replayed while he falls off the platform's edge, he jumps from the floor at once.
        player.position = new Vector2(128 + 188 + 1, platform);
        stage.Update(Frame(), camera, none, none);
        stage.Reset(camera);
        for (int i = 0; i < 5; i++) stage.Update(Frame(), camera, holdA, none);
        Assert.True(player.position.Y < floor - 20);
    }

    [Fact]
    public void TheBossRollsAlongTheFloorOnItsTimerAndComesBack()
    {
        var (stage, camera, player, boss) = Begin();
        player.position.X = 128;
        boss.position.X = 900;
        float lowest = 0;
        // A roll starts once 5 s have passed.
        for (int i = 0; i < 6; i++) stage.Update(Frame(999), camera, none, none);
        Assert.False(boss.attackRoll);
        // The roll flag stays off through six 999 ms ticks and comes on at the seventh.
        stage.Update(Frame(999), camera, none, none);
        Assert.True(boss.attackRoll);
        for (int i = 0; i < 600 && boss.attackRoll; i++)
        {
            boss.Update(Frame());
            lowest = System.Math.Max(lowest, boss.position.Y + boss.frameSize.Y);
        }
        Assert.False(boss.attackRoll);
        Assert.Equal(635, lowest);
        Assert.Equal(128, boss.position.X);
        // After the roll the boss comes to rest at (128, 260).
        Assert.Equal(260, boss.position.Y);
    }
}
