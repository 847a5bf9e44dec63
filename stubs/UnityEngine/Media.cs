// Stand-in for the engine: sound, animation state, renderers, text, lights, cameras, particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        /// <summary>A silent clip lasting lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Channels and stream are ignored and the clip holds no samples, unlike Unity, whose
            // clip carries that many channels of sample data.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays in simulated time: isPlaying until the clip's length has passed.</summary>
    public class AudioSource : Behaviour
    {
        private float mVolume = 1f;
        private double mPlayedAt;
        private bool mPlaying;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;

        public float volume
        {
            get { return mVolume; }
            set { mVolume = Math.Clamp(value, 0f, 1f); }
        }

        public bool isPlaying
        {
            // Pitch is ignored here: the clip counts as playing for exactly its length in
            // simulated time. Unity plays faster or slower with pitch, so the clip ends sooner or
            // later.
            get { return mPlaying && clip != null && Player.mTime - mPlayedAt < clip.length - 1e-6; }
        }

        public void Play()
        {
            mPlaying = true;
            mPlayedAt = Player.mTime;
        }

        public void Stop() { mPlaying = false; }
    }

    public struct AnimatorStateInfo
    {
        internal string mName;

        public bool IsName(string name) { return mName == name; }
    }

    /// <summary>
    /// No controllers: the host plays the states the controller would reach, and declares the clip
    /// events (EngineHost.ClipEvent) that the frame loop sends.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> mIntegers = new Dictionary<string, int>();
        private readonly Dictionary<string, double> mSetAt = new Dictionary<string, double>();
        private readonly HashSet<int> mSent = new HashSet<int>();
        internal List<(string parameter, int value, float seconds, string function)> mEvents = new List<(string, int, float, string)>();
        private string mState;

        public int GetInteger(string name) { return mIntegers.GetValueOrDefault(name); }

        public void SetInteger(string name, int value)
        {
            int old;
            if (!mIntegers.TryGetValue(name, out old) || old != value)
            {
                mSetAt[name] = Player.mTime;
                mSent.RemoveWhere(i => mEvents[i].parameter == name);
            }
            mIntegers[name] = value;
        }

        /// <summary>Sends the events that are due, each once while its parameter keeps the value.</summary>
        internal void PlayEvents()
        {
            for (int i = 0; i < mEvents.Count && enabled; i++)
            {
                var e = mEvents[i];
                int value;
                if (mIntegers.TryGetValue(e.parameter, out value) && value == e.value
                    && Player.mTime - mSetAt[e.parameter] >= e.seconds - 1e-6 && mSent.Add(i))
                {
                    gameObject.SendMessage(e.function);
                }
            }
        }

        /// <summary>Afterwards GetCurrentAnimatorStateInfo(0).IsName(stateName) is true.</summary>
        public void Play(string stateName) { mState = stateName; }

        /// <summary>
        /// The layer index is ignored and every layer reports the last state given to Play, whereas
        /// Unity keeps a separate state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { mName = mState }; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        private Material mMaterial;

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material
        {
            get { return mMaterial ?? (mMaterial = new Material()); }
        }

        internal override void AfterClone()
        {
            if (mMaterial != null)
            {
                mMaterial = new Material { color = mMaterial.color };
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] mPositions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= mPositions.Length)
            {
                Array.Resize(ref mPositions, index + 1);
            }
            mPositions[index] = position;
        }

        public Vector3 GetPosition(int index) { return mPositions[index]; }
    }

    /// <summary>Its MeshRenderer is `renderer`.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The Camera on the active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    /// <summary>Holds the particles the host emits. Its ParticleSystemRenderer is `renderer`.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 velocity { get; set; }
        }

        private List<Particle> mParticles = new List<Particle>();

        /// <summary>The effect's length: a plain value, 0 unless the host sets it.</summary>
        public float duration { get; set; }
        public int particleCount { get { return mParticles.Count; } }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Emitted particles are default values with zero velocity, unlike Unity, which
                // starts them from the system's start speed, size and other settings.
                mParticles.Add(new Particle());
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, mParticles.Count);
            mParticles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            mParticles = new List<Particle>(particles);
            mParticles.RemoveRange(size, mParticles.Count - size);
        }
    }
}
