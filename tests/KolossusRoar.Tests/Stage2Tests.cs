/*
 * Drives Stage2 and its enemy pools, which Get reads from private fields, and checks the stage's
 * gameOver and nextStage flags. Begin resets the stage with a camera at the origin. Spawn counts
 * are worked out from 999 ms per Frame(999) tick.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Camera;
using Kolossus_Roar.GameState.Stage2;
using Kolossus_Roar.ObjectGeneration;
using Xunit;
using static Harness;

[Collection("Game")]
public class Stage2Tests
{
    static readonly GamePadState none = Pad();

    static (Stage2 stage, Camera2D camera, Player player) Begin()
    {
        var game = Start();
        var stage = game.Components.OfType<Stage2>().Single();
        var camera = new Camera2D(game.graphics, Vector2.Zero);
        stage.Reset(camera);
        return (stage, camera, Get<Player>(stage, "player"));
    }

    /// <summary>
    /// Array covariance lets the three enemy pools share one Sprite[][], so counting and clearing
    /// cover every kind.
    /// </summary>
    static Sprite[][] Pools(Stage2 stage) => new Sprite[][]
    {
        Get<Asteroid[]>(stage, "asteroids"), Get<RocketShip[]>(stage, "rocketShips"), Get<UFO[]>(stage, "uFOs")
    };

    [Fact]
    public void ADashMovesKollosusAndAUfoMeetingHimEndsTheStage()
    {
        var (stage, camera, player) = Begin();
        // start is his screen position; keeping screen X equal while the dash lifts him over 50 px
        // shows he moves with the scrolling view.
        var start = player.position - camera._position;
        stage.Update(Frame(), camera, Pad(0, 1, Buttons.A), none);
        for (int i = 0; i < 10; i++) stage.Update(Frame(), camera, none, none);
        Assert.True(player.position.Y < start.Y - 50);
        Assert.Equal(start.X, player.position.X - camera._position.X);
        Assert.False(stage.gameOver);

        var ufo = Get<UFO[]>(stage, "uFOs")[0];
        ufo.SetUFO(camera._position.X);
        for (int i = 0; i < 200 && !stage.gameOver; i++)
        {
            // Pinning the UFO to his height each frame leaves only its leftward travel to bring it
            // into him.
            ufo.position.Y = player.position.Y;
            stage.Update(Frame(), camera, none, none);
        }
        Assert.True(stage.gameOver);
        Assert.False(stage.nextStage);
    }

    [Fact]
    public void EnemiesComeOneMoreOfEachEveryEightSecondsAndTheCutsceneEndsTheMinute()
    {
        var (stage, camera, player) = Begin();
        int Alive() => Pools(stage).Sum(p => p.Count(s => s.alive));

        // Each frame the test clears the enemies, so none reaches Kollosus.
        for (int second = 1; second <= 60; second++)
        {
            stage.Update(Frame(999), camera, none, none);
            // Each tick after a full clear shows how many the stage puts back: one of each of
            // three kinds per whole 8000 ms. Second 8 is 7992 ms, giving 0. Second 9 is 8991 ms,
            // giving 3. Second 60 is 59940 ms, giving 21.
            Assert.Equal(3 * (second * 999 / 8000), Alive());
            foreach (var pool in Pools(stage)) foreach (var s in pool) s.alive = false;
        }
        Assert.False(stage.nextStage);
        // The 61st tick, at 60939 ms, passes the minute and sets nextStage; the cutscene then runs
        // six ticks before gameOver.
        stage.Update(Frame(999), camera, none, none);
        Assert.True(stage.nextStage);

        for (int i = 0; i < 5; i++) stage.Update(Frame(999), camera, none, none);
        Assert.False(stage.gameOver);
        stage.Update(Frame(999), camera, none, none);
        Assert.True(stage.gameOver);
        Assert.True(stage.nextStage);
    }

    [Fact]
    public void UfosCrossTheViewLeftwardAndLeaveIt()
    {
        var (stage, camera, player) = Begin();
        var ufo = Get<UFO[]>(stage, "uFOs")[0];
        ufo.SetUFO(camera._position.X);
        Assert.True(ufo.position.X >= camera._position.X + 1280);
        int frames = 0;
        for (; ufo.alive && frames < 300; frames++)
        {
            var screenX = ufo.position.X - camera._position.X;
            ufo.Update(Frame(), camera);
            // The camera moves right 5 px a frame, yet the UFO's screen X still falls every frame.
            camera._position.X += 5;
            Assert.True(ufo.position.X - camera._position.X < screenX);
        }
        Assert.False(ufo.alive);
        // Once it is no longer alive, its right edge is already left of the view's left edge.
        Assert.True(ufo.position.X + ufo.frameSize.X < camera._position.X);
    }
}
