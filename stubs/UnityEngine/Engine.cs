// Stand-in for the Unity engine's player loop (Unity is not here). The host (example/, tests/)
// registers and loads a scene, then runs frames: Start before a script's first Update, Update,
// coroutines whose wait is over, gravity on each Rigidbody2D, the end of the frame. A level that
// Application.LoadLevel asks for is loaded before the next frame. Objects inactive when created
// (a prefab) get no Awake. There is no collision detection and no input: the host delivers them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        public const float frameTime = 0.02f;
        private const float gravity = 9.81f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string levelToLoad;
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Component> waitingForAwake = new List<Component>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int buildDepth;
        private static int frame;

        private class Routine {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int wakeFrame;
            public bool isAtEndOfFrame;
            public bool isStopped;
        }

        public static void RegisterScene(string name, Action build) {
            scenes[name] = build;
        }

        /// <summary>
        /// Destroys every scene object, builds the scene, then sends Awake to each script in order of creation.
        /// </summary>
        public static void LoadScene(string name) {
            objects.ForEach(o => o.isDestroyed = true);
            objects.Clear();
            routines.Clear();
            Build(scenes[name]);
        }

        public static void Advance(float seconds) {
            for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--) {
                Frame();
            }
        }

        public static void Frame() {
            if (levelToLoad != null) {
                string name = levelToLoad;
                levelToLoad = null;
                LoadScene(name);
            }
            frame++;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject o in objects.FindAll(o => o.activeInHierarchy)) {
                foreach (Component c in o.components) {
                    if (c is MonoBehaviour behaviour && behaviour.enabled) {
                        behaviours.Add(behaviour);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.FindAll(b => !b.isStarted)) {
                behaviour.isStarted = true;
                Send(behaviour, "Start", null);
            }
            // Update runs before gravity and movement here, and nothing collides. Unity steps
            // physics in its fixed step, before Update.
            behaviours.ForEach(b => Send(b, "Update", null));
            Resume(false);
            foreach (GameObject o in objects) {
                Rigidbody2D body = o.GetComponent<Rigidbody2D>();
                if (body != null && o.activeInHierarchy) {
                    body.velocity.y -= gravity * body.gravityScale * frameTime;
                    o.transform.position += body.velocity * frameTime;
                }
            }
            Resume(true);
            objects.RemoveAll(o => o.isDestroyed);
        }

        internal static void Build(Action build) {
            buildDepth++;
            build();
            buildDepth--;
            AwakeWaiting();
        }

        internal static void Added(Component component) {
            if (component is MonoBehaviour) {
                waitingForAwake.Add(component);
            }
            AwakeWaiting();
        }

        private static void AwakeWaiting() {
            if (buildDepth == 0) {
                Component[] waiting = waitingForAwake.ToArray();
                waitingForAwake.Clear();
                foreach (Component c in Array.FindAll(waiting, c => c.gameObject.activeInHierarchy)) {
                    Send(c, "Awake", null);
                }
            }
        }

        internal static void MarkDestroyed(GameObject gameObject) {
            gameObject.isDestroyed = true;
            foreach (Transform child in gameObject.transform) {
                MarkDestroyed(child.gameObject);
            }
        }

        /// <summary>
        /// Calls the named method, looked up on the target's own class first, then on its bases.
        /// </summary>
        internal static object Call(object target, string name, object value) {
            return Invoke(FindMethod(target.GetType(), name), target, value);
        }

        internal static bool Send(object target, string name, object value) {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) {
                return false;
            }
            Invoke(method, target, value);
            return true;
        }

        private static object Invoke(MethodInfo method, object target, object value) {
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            // An exception from a script reaches the host unwrapped and cuts the frame short.
            // Unity logs it and goes on with the other scripts.
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        private static MethodInfo FindMethod(Type type, string name) {
            if (!methods.TryGetValue((type, name), out MethodInfo method)) {
                const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; method == null && t != null; t = t.BaseType) {
                    method = t.GetMethod(name, declared);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        /// <summary>
        /// Runs the routine to its first wait at once, like Unity.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body, string name) {
            Routine routine = new Routine { owner = owner, body = body, name = name };
            Step(routine);
            if (!routine.isStopped) {
                routines.Add(routine);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, string name) {
            routines.ForEach(r => r.isStopped |= r.owner == owner && r.name == name);
        }

        private static void Step(Routine routine) {
            if (!routine.body.MoveNext()) {
                routine.isStopped = true;
                return;
            }
            object wait = routine.body.Current;
            routine.isAtEndOfFrame = wait is WaitForEndOfFrame;
            // WaitForSeconds is counted in whole frames, at least one (0.5 s gives 25), not in
            // time as in Unity. Any other yielded value waits one frame.
            routine.wakeFrame = frame + (wait is WaitForSeconds w ? Math.Max(1, (int)Math.Ceiling(w.seconds / frameTime - 0.001)) : 1);
        }

        private static void Resume(bool isEndOfFrame) {
            foreach (Routine routine in routines.ToArray()) {
                // Only a destroyed owner stops its routines here. Unity also stops them when the
                // object is deactivated.
                routine.isStopped |= routine.owner.gameObject != null && routine.owner.gameObject.isDestroyed;
                if (!routine.isStopped && routine.isAtEndOfFrame == isEndOfFrame && (isEndOfFrame || frame >= routine.wakeFrame)) {
                    Step(routine);
                }
            }
            routines.RemoveAll(r => r.isStopped);
        }
    }
}
