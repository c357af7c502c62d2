// Stand-in for Unity's player loop. Only the host (example/) and tests call Host: it steps a frame,
// marks prefabs and resets the world. Everything else here is what Unity does each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static List<GameObject> objects = new List<GameObject>();
        static List<Object> destroyQueue = new List<Object>();
        static Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static HashSet<KeyValuePair<Collider2D, Collider2D>> contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        // Host only: the length of a frame in seconds
        public const float FrameTime = 1f / 60f;

        // Host only: set when Application.Quit was called
        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        // Host only: makes a GameObject tree a prefab, an asset outside the scene that Instantiate copies
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => !go.destroyed && !go.transform.root.gameObject.isPrefab).ToList();
        }

        // Host only: the active objects of the scene, for showing what is on screen
        public static GameObject[] ActiveObjects()
        {
            return SceneObjects().Where(go => go.activeInHierarchy).ToArray();
        }

        static List<Behaviour> ActiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in SceneObjects())
            {
                if (go.activeInHierarchy && !go.pendingDestroy)
                {
                    list.AddRange(go.components.OfType<Behaviour>());
                }
            }
            return list;
        }

        static bool Live(Behaviour b)
        {
            return !b.destroyed && !b.pendingDestroy && b.go.activeInHierarchy && !b.go.pendingDestroy;
        }

        internal static void AwakeTree(GameObject go)
        {
            if (go.transform.root.gameObject.isPrefab || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
        }

        internal static bool Send(Behaviour b, string message, object argument = null)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(b.GetType(), message + (argument == null ? "" : "1"));
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                Type[] parameters = argument == null ? Type.EmptyTypes : new Type[] { typeof(Collider2D) };
                for (Type t = b.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(b, argument == null ? null : new object[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (in " + b.GetType().Name + "." + message + ")\n" + e.InnerException.StackTrace);
            }
            return true;
        }

        // Host only: runs one frame of the game
        public static void Step()
        {
            Time.frameCount++;

            // Unity awakes objects when they are loaded, instantiated or activated, but here a
            // behaviour not yet awoken gets Awake at the start of the next frame.
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (!b.awoken && Live(b))
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // FixedUpdate and physics run exactly once per frame with the frame's delta time,
            // unlike Unity's fixed timestep, which may run them zero or several times in a frame.
            Broadcast("FixedUpdate");
            Physics();
            Broadcast("Update");
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame, whereas Unity may send it several times, once per GUI
            // event.
            Broadcast("OnGUI");

            FlushDestroyed();
            SceneManagement.SceneManager.ApplyPendingLoad();
            Input.EndFrame();
            GUI.EndFrame();
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (b.started && Live(b))
                {
                    Send(b, message);
                }
            }
        }

        static void Physics()
        {
            // Bodies move by their velocity alone; unlike Unity, no gravity, drag or collision
            // response is applied.
            foreach (Rigidbody2D body in ActiveBehaviours().OfType<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }

            List<Collider2D> colliders = ActiveBehaviours().OfType<Collider2D>().Where(Live).ToList();
            List<Rigidbody2D> bodies = colliders.Select(c => c.GetComponentInParent<Rigidbody2D>()).ToList();
            List<Bounds> bounds = colliders.Select(c => c.bounds).ToList();
            HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = bodies[i], bodyB = bodies[j];
                    // Pairs of two non-trigger colliders are skipped, so no OnCollision messages
                    // are ever sent, unlike Unity.
                    if ((!a.isTrigger && !b.isTrigger) || (bodyA == null && bodyB == null) || (bodyA != null && bodyA == bodyB))
                    {
                        continue;
                    }
                    // Overlap is tested on the colliders' unrotated bounds only, not on their
                    // actual shapes as in Unity's physics.
                    if (!bounds[i].Intersects(bounds[j]))
                    {
                        continue;
                    }
                    KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    now.Add(pair);
                    TriggerMessage(pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                }
            }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in contacts)
            {
                if (!now.Contains(pair) && pair.Key != null && pair.Value != null)
                {
                    TriggerMessage(pair, "OnTriggerExit2D");
                }
            }
            contacts = now;
        }

        static void TriggerMessage(KeyValuePair<Collider2D, Collider2D> pair, string message)
        {
            foreach (Behaviour b in pair.Key.go.components.OfType<Behaviour>().ToList())
            {
                if (b.started && Live(b) && pair.Value != null)
                {
                    Send(b, message, pair.Value);
                }
            }
            foreach (Behaviour b in pair.Value.go.components.OfType<Behaviour>().ToList())
            {
                if (b.started && Live(b) && pair.Key != null)
                {
                    Send(b, message, pair.Key);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || obj.pendingDestroy)
            {
                return;
            }
            obj.pendingDestroy = true;
            destroyQueue.Add(obj);
        }

        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject)
                {
                    DestroyTree((GameObject)obj);
                }
                else if (obj is Component && !obj.destroyed)
                {
                    DestroyComponent((Component)obj);
                }
                else
                {
                    obj.destroyed = true;
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour && ((Behaviour)c).awoken)
            {
                Send((Behaviour)c, "OnDestroy");
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform))
                {
                    DestroyComponent(c);
                }
            }
            go.destroyed = true;
            go.transform.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
        }

        // Destroys the scene's objects; those kept by DontDestroyOnLoad stay unless everything is asked (prefabs always stay)
        internal static void Unload(bool everything)
        {
            foreach (GameObject go in objects.ToArray())
            {
                GameObject root = go.transform.root.gameObject;
                if (go.transform.parent == null && !go.destroyed && !root.isPrefab && (everything || !root.keepOnLoad))
                {
                    DestroyTree(go);
                }
            }
            destroyQueue.Clear();
            contacts.Clear();
        }

        // Host only (tests): destroys every scene object and sets time, input and scenes back to the start
        public static void Reset()
        {
            Unload(true);
            Time.timeScale = 1;
            Time.frameCount = 0;
            QuitRequested = false;
            Input.ReleaseAll();
            GUI.EndFrame();
            SceneManagement.SceneManager.Reset();
        }
    }
}
