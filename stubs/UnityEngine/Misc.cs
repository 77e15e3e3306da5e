// A plain stand-in for these parts of Unity, written for this project: lights, animator, particle
// system, renderers and materials, render/quality/screen settings, cursor, inspector attributes,
// audio clips and sources, and a few small helper types. Data only: nothing is rendered and no
// sound is output; the members just keep and report their state.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Light : Behaviour { }

    public class Animator : Behaviour {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        // The state last asked for by Play; there are no real state machines or transitions.
        public string CurrentState { get; private set; }

        public void Play(string stateName) {
            CurrentState = stateName;
        }

        public void SetBool(string name, bool value) {
            _bools[name] = value;
        }

        // An unknown parameter reads as false, as Unity does (it also logs a warning).
        public bool GetBool(string name) {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }
    }

    public class ParticleSystem : Component {
        // Unity's default system loops, so once played it stays playing until stopped.
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }
    }

    public class Shader : Object {
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        Shader(string shaderName) {
            name = shaderName;
        }

        // Every name is found; the same name gives the same Shader.
        public static Shader Find(string name) {
            if (name == null) return null;
            Shader shader;
            if (!_found.TryGetValue(name, out shader)) {
                shader = new Shader(name);
                _found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;

        public Material(Shader shader) {
            if (shader == null) throw new ArgumentNullException(nameof(shader));
            this.shader = shader;
            name = "";
        }

        public Material(Material source) {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            shader = source.shader;
        }
    }

    public class Renderer : Component {
        Material[] _materials = new Material[0];
        // Copies this renderer made itself, which later reads hand back instead of copying again.
        readonly HashSet<Material> _instances = new HashSet<Material>();

        public bool enabled { get; set; } = true;

        public Material sharedMaterial {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { SetFirst(value); }
        }

        // The first read swaps the shared material for a copy of its own, named "X (Instance)".
        public Material material {
            get { return _materials.Length > 0 ? Instance(0) : null; }
            set { SetFirst(value); }
        }

        // Reading gives a new array of this renderer's own copies; setting takes the array's materials.
        public Material[] materials {
            get {
                var result = new Material[_materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
                return result;
            }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        void SetFirst(Material value) {
            if (_materials.Length == 0) _materials = new Material[1];
            _materials[0] = value;
        }

        Material Instance(int index) {
            Material m = _materials[index];
            if (m == null || _instances.Contains(m)) return m;
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            _instances.Add(copy);
            _materials[index] = copy;
            return copy;
        }
    }

    public class MeshRenderer : Renderer {
    }

    public static class RenderSettings {
        public static Color ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
    }

    public static class QualitySettings {
        static readonly string[] _names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int _level = _names.Length - 1;

        public static string[] names => (string[])_names.Clone();

        public static int GetQualityLevel() => _level;

        // An index outside the list is ignored.
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) {
            if (index >= 0 && index < _names.Length) _level = index;
        }
    }

    public struct Resolution {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public Resolution(int width, int height, int refreshRate) {
            this.width = width;
            this.height = height;
            this.refreshRate = refreshRate;
        }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen {
        static readonly Resolution[] _resolutions = {
            new Resolution(800, 600, 60),
            new Resolution(1280, 720, 60),
            new Resolution(1280, 720, 144),
            new Resolution(1920, 1080, 60),
            new Resolution(1920, 1080, 144),
            new Resolution(2560, 1440, 144),
        };

        public static Resolution[] resolutions => (Resolution[])_resolutions.Clone();
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        // Takes effect at once (Unity waits for the end of the frame); non-positive sizes are ignored.
        public static void SetResolution(int width, int height, bool fullscreen) {
            if (width <= 0 || height <= 0) return;
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Cursor {
        public static bool visible { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class TooltipAttribute : Attribute {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    // Unity's file types for audio, with Unity's values.
    public enum AudioType {
        UNKNOWN = 0,
        MPEG = 13,
        OGGVORBIS = 14,
        WAV = 20,
    }

    public sealed class AudioClip : Object {
        AudioClip() {
        }

        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => (float)samples / frequency;

        // lengthSamples counts sample frames (per channel), so length = lengthSamples / frequency.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0", nameof(lengthSamples));
            if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0", nameof(channels));
            if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0", nameof(frequency));
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour {
        AudioClip _clip;
        float _volume = 1f;
        float _time;
        bool _playing;
        bool _paused;

        public bool mute;
        public bool loop;

        // What PlayOneShot was last given, for showing; one-shots do not change isPlaying or time.
        public AudioClip LastOneShot { get; private set; }

        // Changing the clip stops the source.
        public AudioClip clip {
            get { return _clip; }
            set {
                if (value == _clip) return;
                Stop();
                _clip = value;
            }
        }

        public float volume {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying => _playing && !_paused;

        // Playback position in seconds, kept within the clip.
        public float time {
            get { return _time; }
            set { _time = _clip == null ? 0f : Mathf.Clamp(value, 0f, _clip.length); }
        }

        // Resumes when paused, otherwise (re)starts from the beginning. Without a clip nothing plays.
        public void Play() {
            if (_clip == null) return;
            if (_playing && _paused) {
                _paused = false;
                return;
            }
            _time = 0f;
            _playing = true;
            _paused = false;
        }

        public void Stop() {
            _playing = false;
            _paused = false;
            _time = 0f;
        }

        public void Pause() {
            if (_playing) _paused = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) {
            if (clip == null) return;
            LastOneShot = clip;
        }

        // Called by the engine once a frame with the game's delta time.
        internal void Advance(float deltaTime) {
            if (!isPlaying || _clip == null || deltaTime <= 0f) return;
            float length = _clip.length;
            _time += deltaTime;
            if (_time < length) return;
            if (loop && length > 0f) {
                _time %= length;
            } else {
                Stop();
            }
        }
    }
}

namespace UnityEngine.Assertions.Comparers {
    public class FloatComparer {
        public static bool AreEqual(float expected, float actual, float error) {
            return Math.Abs(actual - expected) <= error;
        }
    }
}

namespace UnityEngine.SocialPlatforms {
    public struct Range {
        public int from;
        public int count;

        public Range(int fromValue, int valueCount) {
            from = fromValue;
            count = valueCount;
        }
    }
}

namespace UnityEngine.Rendering {
    // Here so that `using UnityEngine.Rendering;` in the game's scripts finds the namespace;
    // nothing in the game uses it.
    public enum ShadowCastingMode {
        Off,
        On,
    }
}
