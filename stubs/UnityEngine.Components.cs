// Stand-in for the Unity engine (not the real engine): rendering, physics, animation, particle and
// audio components and assets. Nothing is drawn or heard; they keep the state the game sets, and
// art, meshes, sound and animation clips are blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public enum TextureWrapMode { Clamp }

    public class Texture2D : Texture
    {
        public int width, height;
        public TextureWrapMode wrapMode;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color c) { colors[property] = c; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out var c) ? c : Color.white; }
        public void SetTexture(string property, Texture t) { textures[property] = t; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out var t) ? t : null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool ownMaterial;
        /// <summary>The renderer's own copy of its shared material, made on first use, as in the engine.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = new Material(sharedMaterial ?? new Material("Default")); ownMaterial = true; }
                return sharedMaterial;
            }
        }
        internal override void OnCloned() { ownMaterial = false; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public bool Intersects(Bounds o)
        {
            // The test is strict, so boxes whose faces just touch do not intersect. Unity's
            // Bounds.Intersects compares with less-or-equal and counts touching boxes.
            return Mathf.Abs(center.x - o.center.x) * 2 < size.x + o.size.x
                && Mathf.Abs(center.y - o.center.y) * 2 < size.y + o.size.y
                && Mathf.Abs(center.z - o.center.z) * 2 < size.z + o.size.z;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
        internal bool Overlaps(Collider other) { return bounds.Intersects(other.bounds); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box ignores the transform's rotation and scale and keeps size as is around the world
        /// position. Unity's collider bounds grow and turn with the transform.
        /// </summary>
        public override Bounds bounds { get { return new Bounds { center = transform.position + center, size = size }; } }
    }

    /// <summary>Marks the body that trigger overlaps are checked for; nothing here moves it.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class AnimationState
    {
        public float speed = 1f;
        public float normalizedTime;
    }

    /// <summary>Clips are blank placeholders: there is nothing to play.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>
        /// An unknown clip name creates a new state here, where Unity's indexer gives null. Nothing
        /// ever advances a state's normalizedTime.
        /// </summary>
        public AnimationState this[string clip] { get { if (!states.TryGetValue(clip, out var s)) states[clip] = s = new AnimationState(); return s; } }
        public bool Play() { return true; }
        public bool Play(string clip) { return true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        MinMaxCurve startSize;
        /// <summary>
        /// isPlaying never turns back to false here, because the system never finishes. Unity
        /// clears it once a non-looping system has ended.
        /// </summary>
        public void Play() { isPlaying = true; }
        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public MinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value; } }
        }

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing; a clip counts as playing for its length of real time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float playingUntil = -1f;
        public AudioClip lastOneShot;

        public bool isPlaying { get { return enabled && Time.unscaledTime < playingUntil; } }
        public void Play() { if (clip != null) playingUntil = Time.unscaledTime + clip.length; }
        public void Stop() { playingUntil = -1f; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f)
        {
            lastOneShot = c;
            playingUntil = Mathf.Max(playingUntil, Time.unscaledTime + c.length);
        }
    }

    public class AudioLowPassFilter : Behaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
