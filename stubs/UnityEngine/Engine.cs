// Stand-in for Unity's engine, written for this project: the frame loop and scene loads, which the
// host (example/ and the tests) drives, and the time, input and level state that scripts read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The host's scene builders, by name; Application.LoadLevel builds one of these.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static string pendingLevel;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
                throw new ArgumentException("No scene named " + name);
            foreach (GameObject o in objects)
                o.destroyed = true;
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            contacts.Clear();
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoad = 0;
            build();
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            // Objects made during this frame take part from the next one.
            MonoBehaviour[] behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && b.Live)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            SendAll(behaviours, "FixedUpdate");
            Touch();
            SendAll(behaviours, "Update");
            foreach (var r in routines.ToArray())
            {
                if (r.due <= Time.time)
                {
                    routines.Remove(r);
                    Run(r.owner, r.routine);
                }
            }
            SendAll(behaviours, "LateUpdate");
            SendAll(behaviours, "OnGUI");
            foreach (Object o in doomed.ToArray())
            {
                if (o is Component part)
                {
                    part.destroyed = true;
                    part.gameObject.components.Remove(part);
                }
                else
                {
                    Transform gone = ((GameObject)o).transform;
                    gone.parent = null;
                    Remove(gone);
                }
            }
            doomed.Clear();
            Input.buttonsDown.Clear();
            Input.anyKeyDown = false;
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                Load(level);
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.Gone && routine.MoveNext())
                routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
                methods[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, args);
        }

        internal static IEnumerable<Collider> Colliders() { return objects.Where(o => o.Live).SelectMany(o => o.components).OfType<Collider>(); }

        static void SendAll(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && b.Live)
                    Send(b, message);
            }
        }

        // A trigger that begins to touch another collider tells the behaviours of both objects, once.
        static void Touch()
        {
            Collider[] live = Colliders().ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Touches(b.transform.position, b.radius))
                    {
                        touching.Add((a, b));
                        if (!contacts.Contains((a, b)))
                        {
                            Tell(a, b);
                            Tell(b, a);
                        }
                    }
                }
            }
            contacts = touching;
        }

        static void Tell(Collider collider, Collider other)
        {
            foreach (MonoBehaviour b in collider.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.Live)
                    Send(b, "OnTriggerEnter", other);
            }
        }

        static void Remove(Transform gone)
        {
            gone.gameObject.destroyed = true;
            objects.Remove(gone.gameObject);
            foreach (Transform child in gone.children)
                Remove(child);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        /// <summary>
        /// This stub fixes every frame at 0.02 s, unlike Unity, where deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    // Fed by the host: axes hold until it changes them; buttons and anyKeyDown last one frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static bool anyKeyDown;

        /// <summary>
        /// This returns the stored value unsmoothed and gives 0 for an axis never set, unlike
        /// Unity, which smooths keyboard axes and reports an error for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }

        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        // The scene is built at the end of the frame.
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
    }
}
