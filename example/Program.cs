// Reads lines from standard input: "N [KEY ...] [AXIS=VALUE ...]" runs N frames with those keys
// held and axes set; "send OBJECT METHOD [VALUE]" delivers an animation event in the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

// Sends waiting for a frame; each frame takes all of them, so they reach the first frame of the
// next frame-count line, and a count of 0 leaves them waiting.
var events = new List<Action>();
Level.Load();
string line;
while ((line = Console.ReadLine()) != null) {
    line = line.Trim();
    if (line == "" || line.StartsWith("#")) {
        continue;
    }
    Console.WriteLine("> " + line);
    try {
        string error = Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        if (error != null) {
            Console.WriteLine("  wrong line: " + error);
        }
    } catch (Exception e) {
        Console.WriteLine("  wrong line: " + e.Message);
    }
    Console.WriteLine(Status());
}

string Run(string[] words) {
    if (words[0] == "send") {
        if (words.Length < 3 || words.Length > 4) {
            return "expected send OBJECT METHOD [VALUE]";
        }
        // Engine.Objects includes inactive objects, so a send can reach the hidden ragdoll's
        // children; the first object with that name is used.
        GameObject target = Engine.Objects.FirstOrDefault(o => o.name == words[1]);
        if (target == null) {
            return "no object " + words[1];
        }
        object value = null;
        if (words.Length == 4) {
            // A number becomes a float parameter, read with the invariant culture so "1.5" always
            // parses; any other word must name a clip.
            if (float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float number)) {
                value = number;
            } else if (Level.Clips.TryGetValue(words[3], out AudioClip clip)) {
                value = clip;
            } else {
                return "no clip " + words[3];
            }
        }
        events.Add(() => {
            try {
                target.SendMessage(words[2], value);
            } catch (Exception e) {
                Console.WriteLine("  wrong send: " + e.Message);
            }
        });
        return null;
    }
    // A count of 0 sets the input but runs no frame.
    if (!int.TryParse(words[0], out int frames) || frames < 0) {
        return "not a frame count: " + words[0];
    }
    var keys = new HashSet<KeyCode>();
    var axes = new Dictionary<string, float>();
    foreach (string word in words.Skip(1)) {
        string[] axis = word.Split('=');
        if (axis.Length == 2 && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) {
            axes[axis[0]] = v;
        } else if (axis.Length == 1 && Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key)) {
            keys.Add(key);
        } else {
            return "not a key or AXIS=VALUE: " + word;
        }
    }
    // Every line gives the whole input: keys not listed are released and axes not listed read 0
    // from the next frame on.
    Engine.Keys.Clear();
    Engine.Keys.UnionWith(keys);
    Engine.Axes.Clear();
    foreach (var axis in axes) {
        Engine.Axes[axis.Key] = axis.Value;
    }
    for (int i = 0; i < frames; i++) {
        List<Action> now = events.ToList();
        events.Clear();
        Engine.Step(() => now.ForEach(e => e()));
    }
    return null;
}

string Status() {
    string status = $"t={Time.time:0.00}";
    // FindObjectOfType skips inactive objects, so the ragdoll is reported only once an active one
    // exists and no player does.
    SFPlayer player = Object.FindObjectOfType<SFPlayer>();
    SFRobbieRagdoll ragdoll = Object.FindObjectOfType<SFRobbieRagdoll>();
    if (player) {
        status += $" player {player.transform.position} v={player.Rig.velocity} [{string.Join(" ", player.Anim.bools.Where(b => b.Value).Select(b => b.Key))}]"
            + $" tired={player.Anim.GetFloat("Tired"):0.00} scared={Mathf.Max(player.Anim.GetFloat("Scared"), 0):0.00}";
    } else if (ragdoll) {
        status += $" ragdoll {ragdoll.TorsoRig.transform.position}";
    }
    return status + $" camera {Object.FindObjectOfType<SFCamera>().transform.position}";
}
