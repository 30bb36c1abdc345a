// Stands in for Unity's engine (see README.md): objects, components, behaviours, coroutines and the
// frame loop that the host plays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool isDestroyed;
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool destroyed { get { return isDestroyed; } }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// In all three overloads only a GameObject can be copied: passing a component fails the
        /// cast with InvalidCastException, whereas Unity copies the component's whole object and
        /// returns the clone's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)Copy((GameObject)(Object)original, null, original.name + "(Clone)");
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)(Object)Copy((GameObject)(Object)original, parent, original.name + "(Clone)");
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy((GameObject)original, null, original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // The copy keeps the local placement, the children and each component's public fields.
        private static GameObject Copy(GameObject source, Transform parent, string name)
        {
            GameObject copy = new GameObject(name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component added = copy.AddComponent(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        // Values are copied as they are, so arrays and lists end up shared and a
                        // reference to an object inside the copied hierarchy still points at the
                        // original; Unity gives the clone fresh copies and redirects such
                        // references to the matching clones.
                        field.SetValue(added, field.GetValue(component));
                    }
                }
            }
            foreach (Transform child in source.transform)
            {
                Copy(child.gameObject, copy.transform, child.name);
            }
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.destroying.Add(obj);
        }

        internal virtual void DestroyNow()
        {
            isDestroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            all.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes: OnEnable and OnDisable, which Unity calls here, are not called.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            // Awake and OnEnable, which Unity runs as the component is added, are not called;
            // Start waits for the next PlayFrame.
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// Inactive children are searched too, while Unity's call without arguments skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() { return Family().SelectMany(g => g.components.OfType<T>()).ToArray(); }

        private IEnumerable<GameObject> Family()
        {
            return new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Family()));
        }

        // Calls the named method on each component that has one.
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                // A name that no component answers is ignored, where Unity's default options log
                // an error for a message without a receiver.
                Engine.Method(component.GetType(), methodName)?.Invoke(component, null);
            }
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.DestroyNow();
            }
            transform.SetParent(null, false);
            all.Remove(this);
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool destroyed { get { return base.destroyed || gameObject.destroyed; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal override void DestroyNow()
        {
            gameObject.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine running = new Engine.Routine { owner = this, body = routine };
            if (running.Advance())
            {
                Engine.routines.Add(running);
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>
    /// Not Unity's: what the host calls to play the scene frame by frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Object> destroying = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            private float resumeAt;
            private int frame;

            public bool Due { get { return frame < Time.frameCount && Time.time >= resumeAt - 0.0001f; } }

            public bool Advance()
            {
                if (!body.MoveNext())
                {
                    return false;
                }
                WaitForSeconds wait = body.Current as WaitForSeconds;
                resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
                frame = Time.frameCount;
                return true;
            }
        }

        /// <summary>
        /// Empties the scene, as loading a new one does.
        /// </summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            destroying.Clear();
            routines.Clear();
            Resources.assets.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Input.SetPointer(Vector3.zero, false, false);
        }

        /// <summary>
        /// One frame: Start on each behaviour not started yet, then Update on each enabled behaviour
        /// of each active object, then the coroutines that are due, then what was destroyed goes.
        /// </summary>
        public static void PlayFrame(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.frameCount++;
            MonoBehaviour[] behaviours = GameObject.all.ToArray().SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && Runs(b)))
            {
                behaviour.started = true;
                // A Start that returns IEnumerator is only invoked, which builds the iterator
                // without running its body; Unity would run it as a coroutine.
                Method(behaviour.GetType(), "Start")?.Invoke(behaviour, null);
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Method(behaviour.GetType(), "Update")?.Invoke(behaviour, null);
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (routine.Due && !routine.Advance())
                {
                    routines.Remove(routine);
                }
            }
            foreach (Object obj in destroying.ToArray())
            {
                obj.DestroyNow();
            }
            destroying.Clear();
            Input.SetPointer(Input.mousePosition, false, false);
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        // Unity calls the message methods whatever their access, those of base classes too.
        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo method;
            if (!methods.TryGetValue((type, name), out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = method;
            }
            return method;
        }
    }
}
