// Stand-in for the Unity engine's host loop, written for this project: it loads scenes built in code,
// runs frames, calls the scripts' messages by name, presses keys and sends contacts. No renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static int scene = -1;
        public static bool quit;
        internal static int? requested;
        internal static readonly List<Object> doomed = new List<Object>();
        private static readonly List<Action> pending = new List<Action>();

        public static void Load(int index)
        {
            objects.ToList().ForEach(Kill);
            pending.Clear();
            doomed.Clear();
            requested = null;
            scene = index;
            scenes[index]();
        }

        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

        // Keeps an object and its children out of the frame loop, as a prefab.
        public static GameObject Prefab(GameObject go)
        {
            objects.Remove(go);
            go.transform.children.ForEach(c => Prefab(c.gameObject));
            return go;
        }

        public static void Press(KeyCode key) => Input.down.Add(key);

        // A contact that begins or ends in the next frame; a trigger box on either side makes it a trigger.
        public static void Contact(GameObject a, GameObject b, bool begins)
        {
            pending.Add(() =>
            {
                Collider2D ca = a.GetComponent<Collider2D>();
                Collider2D cb = b.GetComponent<Collider2D>();
                string when = begins ? "Enter2D" : "Exit2D";
                if (ca.isTrigger || cb.isTrigger)
                {
                    Send(a, "OnTrigger" + when, cb);
                    Send(b, "OnTrigger" + when, ca);
                }
                else
                {
                    Send(a, "OnCollision" + when, new Collision2D { collider = cb });
                    Send(b, "OnCollision" + when, new Collision2D { collider = ca });
                }
            });
        }

        public static void Frame()
        {
            List<MonoBehaviour> scripts = Live<MonoBehaviour>().ToList();
            // Awake and Start wait for the next Frame, so an object built or instantiated between
            // frames has not woken yet; Unity calls Awake as soon as the component is created.
            foreach (MonoBehaviour s in scripts.Where(s => !s.awoken))
            {
                s.awoken = true;
                Call(s, "Awake", null);
            }
            foreach (MonoBehaviour s in scripts.Where(s => s.enabled && !s.started))
            {
                s.started = true;
                Call(s, "Start", null);
            }
            List<Action> now = pending.ToList();
            pending.Clear();
            now.ForEach(a => a());
            // One FixedUpdate and one physics step run in every frame, after the queued contacts
            // and input messages. Unity may run several fixed steps or none in a frame, and it
            // sends contact messages after its physics step.
            Each(scripts, "FixedUpdate");
            Live<Rigidbody2D>().ToList().ForEach(body => body.Step(Time.deltaTime));
            Time.time += Time.deltaTime;
            Each(scripts, "Update");
            Each(scripts, "LateUpdate");
            foreach (Object o in doomed)
            {
                if (o is Component c)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
                else
                {
                    ((GameObject)o).transform.parent = null;
                    Kill((GameObject)o);
                }
            }
            doomed.Clear();
            Input.down.Clear();
            if (requested.HasValue)
            {
                Load(requested.Value);
            }
        }

        internal static IEnumerable<T> Live<T>() => objects.SelectMany(o => o.components).OfType<T>();

        // Sends a message to every script on the object; the argument goes where the method takes one.
        internal static void Send(GameObject go, string message, object arg)
        {
            go.components.OfType<MonoBehaviour>().ToList().ForEach(s => Call(s, message, arg));
        }

        internal static void Later(Action action) => pending.Add(action);

        private static void Each(List<MonoBehaviour> scripts, string message)
        {
            scripts.Where(s => s.enabled).ToList().ForEach(s => Call(s, message, null));
        }

        private static void Call(MonoBehaviour s, string message, object arg)
        {
            MethodInfo m = s.GetType().GetMethod(message, Fields);
            m?.Invoke(s, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        private static void Kill(GameObject go)
        {
            objects.Remove(go);
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.children.ForEach(c => Kill(c.gameObject));
        }
    }
}
