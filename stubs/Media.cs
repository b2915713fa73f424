// A stand-in for the Unity engine, not the engine itself: animation states, sound sources, cameras,
// particles, the timeline and the UI parts that the game's scripts call. Nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, float> values = new Dictionary<string, float>();
        private string state;
        private float stateStart;

        internal override void Cloned() => values = new Dictionary<string, float>();

        // The state of the last trigger plays for one second of game time.
        public void SetTrigger(string name)
        {
            // Unity's SetTrigger only sets a trigger parameter that the controller's transitions
            // read; here the trigger's own name becomes the state reported for one second, and
            // GetCurrentAnimatorStateInfo ignores its layer index.
            state = name;
            stateStart = Time.time;
        }

        public void SetBool(string name, bool value) => values[name] = value ? 1f : 0f;
        public bool GetBool(string name) => GetFloat(name) != 0f;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out float value) ? value : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = Time.time < stateStart + 1f ? state : null };
        }
    }

    public struct AnimatorStateInfo
    {
        // For the host: the state that plays, or null.
        public string name { get; internal set; }

        public bool IsName(string name) => this.name == name;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public float volume = 1f;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, even with no clip; in Unity it turns false once a clip
        /// that does not loop ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        // The point that many units (its z) in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.forward * position.z;
    }

    public class Canvas : Behaviour
    {
    }

    public enum ParticleSystemTriggerEventType { Inside, Outside, Enter, Exit }

    public class ParticleSystem : Component, IFrameStep
    {
        // How fast and how long each particle flies.
        private const float speed = 20f;
        private const float lifetime = 2f;
        private List<Flight> flights = new List<Flight>();
        private List<Particle> entered = new List<Particle>();
        private bool triggerEnabled;
        private Component[] triggerColliders = new Component[1];

        private class Flight
        {
            internal Vector3 position;
            internal Vector3 direction;
            internal float born;
            internal bool inside;
        }

        public struct Particle
        {
            public Vector3 position;
        }

        public struct TriggerModule
        {
            internal ParticleSystem system;

            public bool enabled { get => system.triggerEnabled; set => system.triggerEnabled = value; }
            public void SetCollider(int index, Component collider) => system.triggerColliders[index] = collider;
        }

        public TriggerModule trigger => new TriggerModule { system = this };

        internal override void Cloned()
        {
            flights = new List<Flight>();
            entered = new List<Particle>();
            triggerColliders = new Component[1];
        }

        // Emits one particle a frame along its forward direction and reports those that enter a
        // registered collider.
        void IFrameStep.FrameStep()
        {
            flights.Add(new Flight { position = transform.position, direction = transform.forward, born = Time.time });
            flights.RemoveAll(f => Time.time - f.born > lifetime);
            entered.Clear();
            Collider[] colliders = triggerColliders.Where(c => c != null && !c.destroyed).Select(c => c.GetComponent<Collider>()).Where(c => c != null && c.Live).ToArray();
            foreach (Flight flight in flights)
            {
                flight.position += flight.direction * speed * Time.deltaTime;
                bool inside = colliders.Any(c => c.Contains(flight.position));
                if (inside && !flight.inside) entered.Add(new Particle { position = flight.position });
                flight.inside = inside;
            }
            if (triggerEnabled && entered.Count > 0) gameObject.SendMessage("OnParticleTrigger");
        }

        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            // The type argument is ignored: every event type returns the particles that entered
            // during the last frame.
            particles.AddRange(entered);
            return entered.Count;
        }
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field here, while Unity's Slider clamps value to its range and raises
        /// onValueChanged.
        /// </summary>
        public float value;
        public float maxValue;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; }

        public void Play() => state = PlayState.Playing;
        public void Stop() => state = PlayState.Paused;
    }
}
