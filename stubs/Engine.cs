// A stand-in for the Unity engine, not the engine itself: the frame loop, coroutines, scenes, time,
// input and the small services that the game's scripts call. The host (the example and the tests)
// registers scene builders, feeds input and runs frames through the members marked for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        // For the host: the length of one frame in game time.
        public const float Step = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        private static List<Coroutine> coroutines = new List<Coroutine>();
        internal static long frames;

        // For the host: every object that is alive, in the order they were made.
        public static IEnumerable<GameObject> Objects => objects;

        // For the host: runs one frame of Start, FixedUpdate, physics, Update, agents and coroutines.
        public static void RunFrame()
        {
            frames++;
            Time.deltaTime = Step;
            StartScripts();
            SendToScripts("FixedUpdate");
            Physics.Step();
            SendToScripts("Update");
            foreach (Component component in Live<Component>()) (component as IFrameStep)?.FrameStep();
            RunCoroutines();
            Input.EndFrame();
        }

        // For the host: runs frames for that much game time.
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++) RunFrame();
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject o in objects.ToArray())
                foreach (T component in o.components.OfType<T>().ToArray())
                    if (!component.destroyed && o.activeInHierarchy && (!(component is Behaviour b) || b.enabled)) yield return component;
        }

        private static void StartScripts()
        {
            MonoBehaviour[] waiting;
            while ((waiting = Live<MonoBehaviour>().Where(s => !s.started).ToArray()).Length > 0)
            {
                foreach (MonoBehaviour script in waiting)
                {
                    if (script.started || !script.gameObject.activeInHierarchy) continue;
                    script.started = true;
                    script.Call("Start", null);
                }
            }
        }

        private static void SendToScripts(string message)
        {
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
                if (script.started && script.enabled && script.gameObject.activeInHierarchy) script.Call(message, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            if (Resume(coroutine)) coroutines.Add(coroutine);
            return coroutine;
        }

        // Runs a coroutine to its next yield; false once it has ended.
        private static bool Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext()) return false;
            object wait = coroutine.routine.Current;
            coroutine.resumeAt = wait is WaitForSeconds w ? Time.time + w.seconds - 1e-4 : 0;
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutines.Contains(coroutine)) continue;
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy || (Time.time >= coroutine.resumeAt && !Resume(coroutine)))
                    coroutines.Remove(coroutine);
            }
        }

        // Builds a scene: fields are set first, then Awake reaches the active scripts.
        internal static void Build(Action builder)
        {
            int first = objects.Count;
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (GameObject o in objects.Skip(first).Where(o => o.transform.parent == null).ToArray()) o.Awaken();
        }
    }

    internal interface IFrameStep
    {
        void FrameStep();
    }

    public static class Time
    {
        public static float time => (float)(Engine.frames * (double)Engine.Step);
        public static float deltaTime { get; internal set; } = Engine.Step;
    }

    public enum KeyCode { E, F, Q, Space, Escape, LeftShift, LeftControl, Mouse0, Mouse1 }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        // For the host: a pressed key is down in the next frame and held until released.
        public static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        // For the host: a released key is up in the next frame.
        public static void Release(KeyCode key)
        {
            held.Remove(key);
            up.Add(key);
        }

        // For the host: sets an axis until it is set again.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && GetKeyDown(KeyCode.Space);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        // For the host: set once the game asks to quit.
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue) => floats.TryGetValue(key, out float value) ? value : defaultValue;
        public static void SetFloat(string key, float value) => floats[key] = value;
    }

    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteAlways : Attribute { }

    public class TextArea : Attribute
    {
        public TextArea(int minLines, int maxLines) { }
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string active;

        // For the host: the builder that makes the scene of that name.
        public static void Register(string sceneName, Action builder) => builders[sceneName] = builder;

        public static Scene GetActiveScene() => new Scene { name = active };

        // Drops the loaded scene's objects but those kept across loads, then builds the named scene.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject o in Engine.objects.Where(o => !o.kept && o.transform.parent == null).ToArray()) o.DestroyTree();
            active = sceneName;
            Engine.Build(builders[sceneName]);
        }
    }
}
