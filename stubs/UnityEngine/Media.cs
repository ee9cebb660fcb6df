// Stand-in for the Unity engine's animation, sound, particles, cameras and assets (not the engine:
// no renderer, no sound device). Sounds and triggers print a line when they happen.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>Keeps its parameters; there is no state machine, so a trigger stays set.</summary>
    public class Animator : Behaviour {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetLayerWeight(int layerIndex, float weight) { }

        public void SetTrigger(string name) {
            bools[name] = true;
            Engine.Print($"trigger {gameObject.name}: {name}");
        }
    }

    /// <summary>A blank placeholder with a name.</summary>
    public class AudioClip : Object {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Engine.Print($"sound {gameObject.name}: {clip?.name} 1");
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Engine.Print($"sound {gameObject.name}: {clip.name} {volumeScale:0.##}");
    }

    public class ParticleSystem : Component {
        public int particleCount;
        public void Emit(int count) => particleCount += count;
    }

    public class Camera : Behaviour {
        public float orthographicSize;
        public float aspect;
    }

    public class Projector : Behaviour {
        public float orthographicSize;
    }

    public class Texture : Object { }
    public class Material : Object { }

    public static class Debug {
        public static void Log(object message) => Engine.Print("log " + message);
        /// <summary>Draws nothing: it shows in the editor's scene view only.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
    }
}
