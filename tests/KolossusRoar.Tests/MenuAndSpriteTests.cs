/*
 * Checks four shared pieces outside any stage: a MenuHandler's selection and confirm, a Sprite's
 * frame stepping, a Camera2D shake and a three-tile ScrollingBackground. Each test calls Start
 * first, then drives Update with Frame() ticks and gamepad states built by Pad. The current state
 * comes before the previous one, so only a change between them counts as a press.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Camera;
using Kolossus_Roar.Global_Variables;
using Kolossus_Roar.Menu;
using Kolossus_Roar.ObjectGeneration;
using Xunit;
using static Harness;

[Collection("Game")]
public class MenuAndSpriteTests
{
    /// <summary>
    /// The second Pad argument is the thumbstick Y, and negative means down, as the selection
    /// moving forward on down shows.
    /// </summary>
    static readonly GamePadState none = Pad(), down = Pad(0, -1), up = Pad(0, 1), a = Pad(0, 0, Buttons.A);

    [Fact]
    public void AMenuMovesOneItemAPushStopsAtBothEndsAndConfirmsOnANewPress()
    {
        Start();
        var menu = new MenuHandler(FONTS.ARIAL, new[] { "One", "Two", "Three" }, Point.Zero);

        menu.Update(Frame(), up, none);
        Assert.Equal(0, menu.selectedMenuItem);
        menu.Update(Frame(), down, none);
        // Current and previous are both down, so a held stick gives no second step and the index
        // stays at 1.
        menu.Update(Frame(), down, down);
        Assert.Equal(1, menu.selectedMenuItem);
        menu.Update(Frame(), Pad(0, 0, Buttons.DPadDown), none);
        menu.Update(Frame(), down, none);
        // Whichever of the D-pad press and the fresh stick push moves it, the index cannot pass 2,
        // the last of three items.
        Assert.Equal(2, menu.selectedMenuItem);

        // A held A returns false; a confirm needs A down now and up in the previous state.
        Assert.False(menu.Update(Frame(), a, a));
        Assert.True(menu.Update(Frame(), a, none));
        menu.Reset();
        Assert.Equal(0, menu.selectedMenuItem);
    }

    [Fact]
    public void UpdateHoldsTheEndFrameAndUpdateLoopWrapsAcrossRowsBackToTheStart()
    {
        var game = Start();
        // The 6x4 texture holds three columns and two rows of 2x2 frames, and column 2 is used
        // below.
        var sprite = new Sprite(new Texture2D(game.GraphicsDevice, 6, 4))
        {
            frameSize = new Point(2, 2),
            sheetSize = new Point(2, 1),
            endFrame = new Point(1, 0),
        };
        var seen = new System.Collections.Generic.List<Point>();
        for (int i = 0; i < 3; i++) { sprite.Update(Frame()); seen.Add(sprite.currentFrame); }
        // Update reaches endFrame (1, 0) on the first tick and holds it rather than wrapping.
        Assert.Equal(new[] { new Point(1, 0), new Point(1, 0), new Point(1, 0) }, seen);

        // Stage 3's boss hit animation: from the last column of row 0 into row 1 and round.
        sprite.startFrame = sprite.currentFrame = new Point(2, 0);
        sprite.endFrame = new Point(0, 1);
        seen.Clear();
        // UpdateLoop goes from column 2 to column 0 of the next row, then after endFrame returns
        // to startFrame (2, 0).
        for (int i = 0; i < 3; i++) { sprite.UpdateLoop(Frame()); seen.Add(sprite.currentFrame); }
        Assert.Equal(new[] { new Point(0, 1), new Point(2, 0), new Point(0, 1) }, seen);
    }

    [Fact]
    public void AShakeLastsOneFrameAndTheViewComesBackToItsHeight()
    {
        var camera = new Camera2D(Start().graphics, Vector2.Zero) { cameraShake = true };
        for (int i = 0; i < 100; i++) camera.Update(Frame(), Vector2.Zero);
        camera.cameraShake = false;
        camera.Update(Frame(), Vector2.Zero);
        // The view started at Y 0 and follows a target at the origin, so any shake offset is gone
        // one frame after cameraShake is cleared.
        Assert.Equal(0, camera._position.Y);
    }

    [Fact]
    public void AScrollingRingDrawsTheTileAfterTheActiveOne()
    {
        var game = Start();
        var device = game.GraphicsDevice;
        var tex = new Texture2D(device, 1280, 4);
        tex.SetData(Enumerable.Repeat(Color.White, 1280 * 4).ToArray());
        var ring = new ScrollingBackground(new[] { new Background(tex, Vector2.Zero), new Background(tex, Vector2.Zero), new Background(tex, Vector2.Zero) }, false, false);
        var camera = new Camera2D(game.graphics, new Vector2(1300, 0));
        Assert.True(ring.Update(camera));

        var target = new RenderTarget2D(device, 1280, 4);
        var spriteBatch = new SpriteBatch(device);
        device.SetRenderTarget(target);
        device.Clear(Color.Transparent);
        spriteBatch.Begin();
        ring.Draw(Frame(), spriteBatch, camera);
        spriteBatch.End();
        device.SetRenderTarget(null);
        var screen = new Color[1280 * 4];
        target.GetData(screen);
        // Clearing to Transparent means only a drawn tile can make a pixel white. With the view
        // 1300 px in, white at x 10 and x 1275 of the top row shows tiles covering both screen
        // edges.
        Assert.Equal(Color.White, screen[10]);
        Assert.Equal(Color.White, screen[1275]);
    }
}
