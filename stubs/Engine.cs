// Stand-in for the Unity player loop: scenes the host registers by name, the scene objects, and the
// frames (Start, Update, coroutines, InvokeRepeating, 2D triggers, then destroys and scene loads).
// A frame is 1/30 s of simulated game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static int frameCount;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        public static readonly List<string> loaded = new List<string>();
        internal static string building;
        private static string activeScene;
        private static bool endOfFrame;
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Action> pending = new List<Action>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float next, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void reset()
        {
            frameCount = 0;
            activeScene = null;
            objects.Clear();
            prefabs.Clear();
            loaded.Clear();
            scenes.Clear();
            pending.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
        }

        public static void registerScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Objects made outside a scene's build are prefabs: never found, started or unloaded.
        internal static void add(GameObject gameObject, string scene)
        {
            gameObject.scene = scene;
            if (scene != null)
            {
                objects.Add(gameObject);
            }
        }

        internal static IEnumerable<GameObject> active()
        {
            return objects.Where(o => o.activeInHierarchy).ToList();
        }

        internal static void load(string name, bool additive)
        {
            pending.Add(() =>
            {
                if (!additive)
                {
                    objects.ToList().ForEach(remove);
                    loaded.Clear();
                    activeScene = name;
                }
                building = name;
                scenes[name]();
                building = null;
                loaded.Add(name);
            });
        }

        internal static void unload(string name)
        {
            pending.Add(() =>
            {
                objects.Where(o => o.scene == name).ToList().ForEach(remove);
                loaded.Remove(name);
            });
        }

        internal static void destroy(GameObject gameObject)
        {
            pending.Add(() => remove(gameObject));
        }

        // OnDestroy runs for the scripts that have started, as Unity runs it for those that woke.
        private static void remove(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.started))
            {
                call(behaviour, "OnDestroy");
            }
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                remove(child.gameObject);
            }
            gameObject.transform.parent = null;
        }

        // Copies an object with its children and components; references inside the copy to parts of
        // the original are pointed at the copy's own parts.
        internal static GameObject clone(GameObject original, Transform parent)
        {
            // Unlike Unity's Instantiate, no Awake runs on the copy; its scripts wait for the next
            // runStarts.
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            building = activeScene;
            GameObject copy = copyTree(original, parent, map);
            building = null;
            copy.name = original.name + "(Clone)";
            foreach (Component component in map.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object mapped))
                        {
                            field.SetValue(component, mapped);
                        }
                    }
                }
            }
            return copy;
        }

        private static GameObject copyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => c != original.transform))
            {
                Component part = (Component)component.copy();
                part.gameObject = copy;
                if (part is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                copy.components.Add(part);
                map[component] = part;
            }
            foreach (Transform child in original.transform.children)
            {
                copyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        public static void frame()
        {
            applyPending();
            frameCount++;
            runStarts();
            // No FixedUpdate or LateUpdate is called, unlike Unity's player loop.
            foreach (MonoBehaviour behaviour in behaviours().Where(b => b.started))
            {
                call(behaviour, "Update");
            }
            runCoroutines();
            for (int i = 0; i < invokes.Count; i++)
            {
                var invoke = invokes[i];
                if (invoke.owner.gameObject.activeInHierarchy && Time.time >= invoke.next)
                {
                    invokes[i] = (invoke.owner, invoke.method, invoke.next + invoke.rate, invoke.rate);
                    call(invoke.owner, invoke.method);
                }
            }
            invokes.RemoveAll(i => i.owner.gameObject.destroyed);
            triggers();
            endOfFrame = true;
            runCoroutines();
            endOfFrame = false;
            applyPending();
        }

        // Start runs before a script's first Update and before any input reaches it.
        public static void runStarts()
        {
            // Awake and OnEnable, which Unity calls before Start, are never called here.
            foreach (MonoBehaviour behaviour in behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                call(behaviour, "Start");
            }
        }

        private static void applyPending()
        {
            while (pending.Count > 0)
            {
                Action action = pending[0];
                pending.RemoveAt(0);
                action();
            }
        }

        private static List<MonoBehaviour> behaviours()
        {
            return active().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        // Calls a script's method by name, as Unity does; an exception is logged and the frame goes on.
        internal static void call(MonoBehaviour behaviour, string methodName, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static void invokeRepeating(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invokes.Add((owner, methodName, Time.time + time, repeatRate));
        }

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            step(coroutine);
            return coroutine;
        }

        internal static void stopCoroutine(IEnumerator routine)
        {
            coroutines.Where(c => c.routine == routine).ToList().ForEach(c => c.stopped = true);
        }

        private static void runCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.stopped = true;
                }
                if (!coroutine.stopped && coroutine.endOfFrame == endOfFrame && coroutine.readyFrame <= frameCount && Time.time >= coroutine.resumeTime)
                {
                    step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.stopped);
        }

        private static void step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.stopped = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
                coroutine.stopped = true;
                return;
            }
            object wait = coroutine.routine.Current;
            coroutine.endOfFrame = wait is WaitForEndOfFrame;
            coroutine.readyFrame = coroutine.endOfFrame && !endOfFrame ? frameCount : frameCount + 1;
            coroutine.resumeTime = wait is WaitForSeconds seconds ? Time.time + seconds.seconds : 0;
        }

        // OnTriggerEnter2D for each pair of boxes that began to overlap this frame.
        private static void triggers()
        {
            // Unlike Unity, no isTrigger flag or Rigidbody2D is needed, rotation and scale are
            // ignored, and OnTriggerStay2D and OnTriggerExit2D are never sent.
            List<Collider2D> colliders = active().Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 p = a.transform.position, q = b.transform.position;
                    if (Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            a.gameObject.SendMessage("OnTriggerEnter2D", b);
                            b.gameObject.SendMessage("OnTriggerEnter2D", a);
                        }
                    }
                }
            }
            touching = now;
        }
    }
}
