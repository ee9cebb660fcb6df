using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static: one collection, no parallel runs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine with the start's level loaded and started.</summary>
public abstract class LevelTest {
    static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "platformer-tests-prefs.txt");
    protected SFPlayer Player;

    protected LevelTest() {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        File.Delete(PrefsFile);
        Restart();
    }

    /// <summary>As a restart of the program: everything but the PlayerPrefs file is new.</summary>
    protected void Restart() {
        Engine.Reset();
        SFCamera.Shake = 0;
        SFCamera.LookVector = Vector2.zero;
        Level.Load();
        Player = Object.FindObjectOfType<SFPlayer>();
        Run(1);
    }

    protected static void Run(int frames, params KeyCode[] keys) {
        Engine.Keys.Clear();
        Engine.Keys.UnionWith(keys);
        for (int i = 0; i < frames; i++) {
            Engine.Step();
        }
    }

    /// <summary>Runs one frame and reads check in it, after Update and before LateUpdate.</summary>
    protected static T During<T>(Func<T> check) {
        T result = default;
        Engine.Step(() => result = check());
        return result;
    }

    protected static GameObject Named(string name) => Engine.Objects.First(o => o.name == name);
    protected static bool Printed(string start) => Engine.Printed.Any(l => l.StartsWith(start));

    protected void Teleport(float x, float y = 0) {
        Player.transform.position = new Vector3(x, y);
    }

    /// <summary>Jumps from the floor at the wall and hangs on its ledge.</summary>
    protected void GrabLedge() {
        Teleport(7);
        Run(6, KeyCode.D, KeyCode.Space);
        Run(30, KeyCode.D);
        Assert.True(Player.Anim.GetBool("Hang"));
    }
}
