using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.Engine;
using Xunit;

// One Game at a time in this process: every test that makes one is in this collection.
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }

/// <summary>
/// Starts the program's own GameController and reads the private state that shows where it is.
/// </summary>
static class Harness
{
    // Games are kept, not disposed: MonoGame's OpenAL does not start again once a game has shut
    // it down, and a finalised game's GL resources crash the process.
    static readonly List<GameController> games = new List<GameController>();

    public static GameController New()
    {
        // The kept games' looping music would play on and slow every later test.
        var pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
        var playing = (IList<SoundEffectInstance>)pool.GetField("_playingInstances", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        foreach (var sound in playing.ToArray()) sound.Stop();
        var game = new GameController();
        games.Add(game);
        return game;
    }

    /// <summary>A GameController initialised as Run does it (content loaded), one frame run.</summary>
    public static GameController Start()
    {
        var game = New();
        game.RunOneFrame();
        return game;
    }

    static VirtualPad pad;

    /// <summary>
    /// Pad one, attached once for the process after a game has started SDL: MonoGame keeps the
    /// pads it has seen across games.
    /// </summary>
    public static VirtualPad Pad1 => pad ??= new VirtualPad();

    public static object Engine(GameController game) => Get<object>(game, "gameEngine");

    /// <summary>Sets an enum state field, such as GameEngine's currentGameState, by name.</summary>
    public static void SetState(object o, string field, string value)
    {
        var f = o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
        f.SetValue(o, Enum.Parse(f.FieldType, value));
    }

    /// <summary>Runs the game's loop, one script step a frame; each step yields the frames to wait after it.</summary>
    public static void Run(GameController game, IEnumerable<int> script)
    {
        game.Components.Add(new Script(game, script.GetEnumerator()));
        // One update a pass of the loop, so that SDL's events are pumped between any two steps; a
        // fixed time step catches up on a slow machine with several updates in one pass.
        game.IsFixedTimeStep = false;
        game.Run();
        // A game that closes by itself may leave a button held for the next one.
        pad?.Reset();
    }

    public static T Get<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

    /// <summary>An enum state field by name, such as GameEngine's currentGameState.</summary>
    public static string State(object o, string field) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o).ToString();

    public static GameTime Frame(int milliseconds = 16) =>
        new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds));

    public static GamePadState Pad(float x = 0, float y = 0, params Buttons[] buttons) =>
        new GamePadState(new Vector2(x, y), Vector2.Zero, 0, 0, buttons);

    class Script : GameComponent
    {
        readonly IEnumerator<int> steps;
        int wait;

        public Script(Game game, IEnumerator<int> steps) : base(game)
        {
            this.steps = steps;
            UpdateOrder = 1;
        }

        public override void Update(GameTime gameTime)
        {
            if (wait-- > 0) return;
            if (steps.MoveNext()) wait = steps.Current;
            else Game.Exit();
        }
    }
}

/// <summary>
/// A controller for the game's loop: SDL's virtual game controller in MonoGame's own libSDL2,
/// which GamePad.GetState reads as pad one once the loop has pumped SDL's events.
/// </summary>
sealed class VirtualPad : IDisposable
{
    const string Sdl = "libSDL2-2.0.so.0";
    [DllImport(Sdl)] static extern bool SDL_SetHint(string name, string value);
    [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
    [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
    [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
    [DllImport(Sdl)] static extern void SDL_JoystickClose(IntPtr joystick);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

    public const int A = 0, Start = 6;
    /// <summary>Frames a press or release is held, so that the game sees both edges.</summary>
    public const int Hold = 3;

    readonly int index;
    readonly IntPtr joystick;

    /// <summary>Attach after the GameController is made: its platform starts SDL.</summary>
    public VirtualPad()
    {
        // Earlier games' windows stay open, and SDL passes pad input only to the focused one.
        SDL_SetHint("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1");
        index = SDL_JoystickAttachVirtual(1, 6, 15, 0);
        joystick = SDL_JoystickOpen(index);
        Assert.NotEqual(IntPtr.Zero, joystick);
    }

    public void Reset()
    {
        for (int button = 0; button < 15; button++) Release(button);
        Stick(0, 0);
    }

    public int Press(int button) => Set(button, 1);
    public int Release(int button) => Set(button, 0);

    /// <summary>Left stick, -1..1 with y up as the game reads it.</summary>
    public int Stick(float x, float y)
    {
        SDL_JoystickSetVirtualAxis(joystick, 0, (short)(x * 32767));
        SDL_JoystickSetVirtualAxis(joystick, 1, (short)(-y * 32767));
        return Hold;
    }

    int Set(int button, byte value)
    {
        SDL_JoystickSetVirtualButton(joystick, button, value);
        return Hold;
    }

    public void Dispose()
    {
        SDL_JoystickClose(joystick);
        SDL_JoystickDetachVirtual(index);
    }
}
