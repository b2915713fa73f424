// A stand-in for the Unity engine, not the engine itself: objects, components and the hierarchy,
// written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
        public override int GetHashCode() => base.GetHashCode();

        internal Object Copy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            // The copy keeps the source's name, where Unity appends (Clone), and its scripts get
            // only Awake, with no OnEnable.
            GameObject copy = GameObject.CopyTree(source, null, map);
            foreach (Component component in map.Values.OfType<Component>()) component.Remap(map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!Engine.building) copy.Awaken();
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once, not at the end of the frame as in Unity, and no
            // OnDestroy message is sent.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if ((object)obj != null) obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : (GameObject)obj;
            // The whole root tree is kept even when a child is passed; Unity keeps only root
            // objects and warns for others.
            foreach (GameObject o in go.transform.root.gameObject.Tree()) o.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (!Engine.building && activeInHierarchy && component is MonoBehaviour script) script.Awaken();
            return component;
        }

        // As the engine does, asking for a type that is neither a component nor an interface throws.
        public T GetComponent<T>()
        {
            if (!typeof(T).IsInterface && !typeof(Component).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("GetComponent takes a component type or an interface, not " + typeof(T).Name);
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity; turning an object on only sends
            // Awake to scripts that have not had it.
            activeSelfValue = value;
            if (value && !Engine.building) Awaken();
        }

        public void SendMessage(string methodName)
        {
            // A message that no script has is ignored here, where Unity's default logs an error
            // that it has no receiver.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray()) script.Call(methodName, null);
        }

        /// <summary>
        /// Matches the name alone; Unity's Find also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that was never declared simply matches nothing here, while Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject o in child.gameObject.Tree()) yield return o;
        }

        // Sends Awake to every script below this object that is active and has not had it yet.
        internal void Awaken()
        {
            foreach (GameObject o in Tree().ToArray())
                foreach (MonoBehaviour script in o.components.OfType<MonoBehaviour>().ToArray())
                    if (o.activeInHierarchy) script.Awaken();
        }

        internal void DestroyTree()
        {
            transform.SetParent(null);
            foreach (GameObject o in Tree().ToArray())
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
                Engine.objects.Remove(o);
            }
        }

        internal static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.Copy();
                clone.gameObject = copy;
                clone.Cloned();
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        internal virtual void Cloned() { }

        // Points the copy's references into the original's tree at the matching parts of the copy.
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) field.SetValue(this, mapped);
                    else if (value is Object[] array) field.SetValue(this, array.Select(e => Mapped(e, map)).ToArray().CastArray(field.FieldType));
                    else if (value is IList list && field.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(field.FieldType.GetGenericArguments()[0]))
                    {
                        var newList = (IList)Activator.CreateInstance(field.FieldType);
                        foreach (Object e in list) newList.Add(Mapped(e, map));
                        field.SetValue(this, newList);
                    }
                }
            }
        }

        private static Object Mapped(Object o, Dictionary<Object, Object> map) => (object)o != null && map.TryGetValue(o, out Object m) ? m : o;
    }

    internal static class ArrayExtensions
    {
        internal static Array CastArray(this Object[] items, Type arrayType)
        {
            Array array = Array.CreateInstance(arrayType.GetElementType(), items.Length);
            Array.Copy(items, array, items.Length);
            return array;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override void Cloned() => awoken = started = false;

        internal void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake", null);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Find(methodName).Invoke(this, null));

        public static void print(object message) => Console.WriteLine(message);

        private MethodInfo Find(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        // Calls a message by name, private ones too; a method that returns IEnumerator runs as a coroutine.
        internal void Call(string methodName, object argument)
        {
            MethodInfo method = Find(methodName);
            if (method == null || destroyed) return;
            try
            {
                object result = method.Invoke(method.IsStatic ? null : this, method.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                // As the engine does, a script's exception is logged and the frame goes on.
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Made with new and sent no Awake or OnEnable, unlike Unity's CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
