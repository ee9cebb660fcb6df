// Stand-in for the Unity engine's input and saved settings (not the engine itself), written from
// what the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public enum KeyCode {
        None = 0, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, RightShift, LeftShift, RightControl, LeftControl,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    /// <summary>Reads what the host set in Engine.Keys and Engine.Axes when the frame began.</summary>
    public static class Input {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Advance() {
            heldBefore = held;
            held = new HashSet<KeyCode>(Engine.Keys);
            axes = new Dictionary<string, float>(Engine.Axes);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => heldBefore.Contains(key) && !held.Contains(key);
        public static bool anyKeyDown => held.Any(k => !heldBefore.Contains(k));
        public static float GetAxisRaw(string axisName) => axisName != null && axes.TryGetValue(axisName, out float v) ? v : 0;
        /// <summary>The raw value: gamepad axes are not smoothed here.</summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in the working directory, or the file PLAYERPREFS_FILE names: read
    /// on first use, written by Save.
    /// </summary>
    public static class PlayerPrefs {
        static Dictionary<string, string> prefs;
        static string FileName => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
            ? File.ReadLines(FileName).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        internal static void Reload() => prefs = null;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
        public static int GetInt(string key) => Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save() => File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "\t" + p.Value));
    }
}
