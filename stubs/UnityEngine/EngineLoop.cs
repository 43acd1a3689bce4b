// Stand-in for the Unity engine's player loop (not the engine itself): runs one frame at a time,
// sends the messages by name, steps coroutines, finds trigger contacts and destroys objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static int frame;

        /// <summary>Set by Application.Quit; the host ends after the frame.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Empties the scene and starts time again, for a new game in the same process.</summary>
        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            touching.Clear();
            frame = 0;
            Time.time = 0;
            Input.touches = new Touch[0];
            quitRequested = false;
        }

        /// <summary>One frame: pending Awake, OnEnable and Start, then Update, coroutines,
        /// trigger contacts and destroys.</summary>
        public static void RunFrame()
        {
            if (frame++ > 0)
            {
                Time.time += Time.deltaTime;
            }
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in behaviours.Where(mb => !mb.awoken && mb.gameObject.activeInHierarchy))
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            behaviours.ForEach(Refresh);
            foreach (MonoBehaviour mb in behaviours.Where(mb => !mb.started && Live(mb)))
            {
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in behaviours.Where(mb => mb.started && Live(mb)))
            {
                Call(mb, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (coroutines.Contains(c) && frame >= c.resumeFrame && Time.time >= c.resumeAt)
                {
                    Step(c);
                }
            }
            Triggers();
            foreach (GameObject go in destroyQueue.ToList())
            {
                go.transform.SetParent(null);
                go.SetActive(false);
                Remove(go.transform);
            }
            destroyQueue.Clear();
        }

        static void Remove(Transform t)
        {
            t.gameObject.destroyed = true;
            objects.Remove(t.gameObject);
            t.children.ForEach(Remove);
        }

        static bool Live(MonoBehaviour mb) => mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>Sends OnEnable or OnDisable when the behaviour's state has changed since it
        /// woke; an inactive object's coroutines stop.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                coroutines.RemoveAll(c => c.owner == mb);
            }
            if (!mb.awoken)
            {
                return;
            }
            bool live = Live(mb);
            if (live != mb.enabledSent)
            {
                mb.enabledSent = live;
                Call(mb, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static void ActivationChanged(Transform t)
        {
            t.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(Refresh);
            t.children.ToList().ForEach(ActivationChanged);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a message by name; an exception is printed and the frame goes on, as in
        /// the player.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            try
            {
                m?.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        internal static void Send(GameObject go, string name, object arg = null)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Call(mb, name, arg);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs to the next yield: null (or anything else) waits a frame, WaitForSeconds
        /// until Time.time reaches it, an IEnumerator runs nested.</summary>
        static void Step(Coroutine c)
        {
            try
            {
                while (c.stack.Count > 0)
                {
                    IEnumerator top = c.stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                    }
                    else if (top.Current is IEnumerator nested)
                    {
                        c.stack.Push(nested);
                    }
                    else
                    {
                        c.resumeFrame = frame + 1;
                        c.resumeAt = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            coroutines.Remove(c);
        }

        /// <summary>Pairs of overlapping boxes, one of them a trigger: OnTriggerEnter on the first
        /// frame, OnTriggerStay after, to both objects.</summary>
        static void Triggers()
        {
            List<BoxCollider> boxes = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).ToList();
            var bounds = boxes.Select(b => b.Bounds()).ToList();
            var pairs = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = 0; j < boxes.Count; j++)
                {
                    if (boxes[i].isTrigger && i != j && !(boxes[j].isTrigger && j < i) && Overlap(bounds[i], bounds[j]))
                    {
                        pairs.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in pairs)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                // The first send may hide either object, so both are checked again before the second.
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Send(a.gameObject, message, b);
                }
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Send(b.gameObject, message, a);
                }
            }
            touching = new HashSet<(BoxCollider, BoxCollider)>(pairs);
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
    }
}
