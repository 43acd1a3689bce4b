// Stand-in for the Unity engine (not the engine itself): objects, components, transforms and
// coroutines, with only the members that the game's scripts, host/ and tests/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// There is no equality override, so a destroyed object still compares unequal to null, unlike
    /// Unity, where it compares equal.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Copies a GameObject, its children and their components to the scene root;
        /// references inside the copy point at the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied: a component throws InvalidCastException here, while
            // Unity copies its whole object and returns the component.
            var src = (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(src, map);
            copy.transform.localPosition = src.transform.position;
            copy.transform.rotation = src.transform.rotation;
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                }
            }
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = ((GameObject)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            // The copy keeps the original name, where Unity adds "(Clone)"; its behaviours get
            // Awake only on the next frame, where Unity calls Awake during Instantiate.
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            dst.components.Clear();
            map[src] = dst;
            foreach (Component c in src.components)
            {
                Component clone = c.CloneFor(dst);
                map[c] = clone;
            }
            dst.transform = (Transform)map[src.transform];
            foreach (Transform child in src.transform.children)
            {
                Transform childCopy = Copy(child.gameObject, map).transform;
                childCopy.parent = dst.transform;
                dst.transform.children.Add(childCopy);
            }
            return dst;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(GameObject obj)
        {
            EngineLoop.destroyQueue.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool destroyed;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        /// <summary>With RectTransform among the types, the object gets a RectTransform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            foreach (Type t in types.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(t);
            }
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                EngineLoop.ActivationChanged(transform);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Awake waits for the next frame here, while Unity calls it inside AddComponent when
            // the object is active.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>Calls the named method, private ones too, on every MonoBehaviour here.</summary>
        public void SendMessage(string methodName) => EngineLoop.Send(this, methodName);

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// A behaviour without the method is skipped silently, while Unity by default logs an error
        /// when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);

        internal virtual Component CloneFor(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            owner.components.Add(c);
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        /// <summary>On a MonoBehaviour a change sends OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                if (this is MonoBehaviour mb)
                {
                    EngineLoop.Refresh(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledSent;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)EngineLoop.Method(GetType(), methodName).Invoke(this, null));

        internal override Component CloneFor(GameObject owner)
        {
            var mb = (MonoBehaviour)base.CloneFor(owner);
            mb.awoken = mb.started = mb.enabledSent = false;
            return mb;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int resumeFrame;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // World position is just the sum of local positions, ignoring the parent's rotation
            // and scale, while Unity applies them.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        internal override Component CloneFor(GameObject owner)
        {
            var t = (Transform)base.CloneFor(owner);
            t.parent = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    /// <summary>anchoredPosition is the local x and y; a rect is centred on its position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
