// Plain stand-in for the UnityEngine game engine, which cannot be had here: objects, components,
// frames and coroutines, run by the host through Engine.Frame(). Not the engine; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine: one frame of 1/60 s, quitting, and a fresh scene.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static int frame;
        /// <summary>
        /// Time is the frame count over 60, so each Frame call is exactly 1/60 s; Unity's time
        /// follows the real clock.
        /// </summary>
        internal static double Now => frame / 60.0;

        public static void Frame()
        {
            frame++;
            // Awake waits for the next Frame here, unlike Unity, which calls it as soon as an
            // active object is created or activated.
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            Collider2D.Step();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
            {
                b.Call("Update");
            }
            foreach (Routine r in routines.ToArray().Where(r => r.Due))
            {
                r.Step();
            }
            foreach (GameObject go in doomed.ToArray())
            {
                go.Remove();
            }
            doomed.Clear();
            StopIdle();
            routines.RemoveAll(r => r.done);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                b.Call("OnApplicationQuit");
            }
        }

        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.Remove();
            }
            routines.Clear();
            doomed.Clear();
            Collider2D.contacts.Clear();
            frame = 0;
            PlayerPrefs.keys = null;
        }

        /// <summary>The behaviours of active objects, each checked as it is reached.</summary>
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        yield return b;
                    }
                }
            }
        }

        internal static List<T> Live<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        /// <summary>Stops the coroutines of behaviours that are gone or inactive.</summary>
        internal static void StopIdle()
        {
            foreach (Routine r in routines.Where(r => !r.owner.gameObject.activeInHierarchy))
            {
                r.done = true;
            }
        }

        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                b.Call(message, arg);
            }
        }
    }

    internal class Routine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator body;
        internal int yieldedAt;
        internal double until;
        internal bool done;

        internal bool Due => !done && Engine.frame > yieldedAt && Engine.Now + 1e-6 >= until;

        internal void Step()
        {
            if (!body.MoveNext())
            {
                done = true;
                return;
            }
            yieldedAt = Engine.frame;
            // Any yielded value but WaitForSeconds resumes at the next frame, WaitForFixedUpdate
            // included, unlike Unity, where that one waits for the next physics step.
            until = Engine.Now + (body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>As in the engine, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones the object with its children and components. Fields that point into the cloned
        /// hierarchy point to the clone's own parts; the others keep their targets.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, parent, map);
            clone.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object own))
                        {
                            f.SetValue(c, own);
                        }
                    }
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            Transform transform = (Transform)original.transform.Copy();
            transform.children = new List<Transform>();
            GameObject go = new GameObject(original.name, transform) { tag = original.tag, activeSelf = original.activeSelf };
            transform.Link(parent);
            map[original] = go;
            map[original.transform] = transform;
            foreach (Component c in original.components.Where(c => c != original.transform))
            {
                Component copy = c.Copy();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, transform, map);
            }
            return go;
        }

        /// <summary>At the end of the frame the object and its children leave the scene.</summary>
        public static void Destroy(GameObject obj)
        {
            // Takes only a GameObject and no delay, unlike Unity's Destroy, which also takes
            // components and an optional delay.
            Engine.doomed.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject gameObject => this;

        /// <summary>A Transform, or the Transform subclass among the types, comes first.</summary>
        public GameObject(string name, params Type[] components)
            : this(name, (Transform)Activator.CreateInstance(components.FirstOrDefault(t => t.IsSubclassOf(typeof(Transform))) ?? typeof(Transform)))
        {
            foreach (Type t in components.Where(t => !t.IsSubclassOf(typeof(Transform))))
            {
                Attach((Component)Activator.CreateInstance(t));
            }
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = Attach(transform);
            Engine.objects.Add(this);
        }

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new() => Attach(new T());

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity.
            activeSelf = value;
            if (!value)
            {
                Engine.StopIdle();
            }
        }

        internal void Remove()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Remove();
            }
            transform.Link(null);
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken;
        internal bool started;

        /// <summary>Calls the method of that name where this class declares one.</summary>
        internal object Call(string name, object arg = null)
        {
            if (!methods.TryGetValue((GetType(), name), out MethodInfo m))
            {
                methods[(GetType(), name)] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            object[] args = m?.GetParameters().Length > 0 ? new[] { arg } : null;
            return m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>Runs the named IEnumerator method at once up to its first yield.</summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            Routine r = new Routine { owner = this, name = methodName, body = (IEnumerator)Call(methodName, value) };
            Engine.routines.Add(r);
            r.Step();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Routine r in Engine.routines.Where(r => r.owner == this && r.name == methodName))
            {
                r.done = true;
            }
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
