// Stand-in for the Unity engine, not the engine itself: the scene's objects and its frames. The
// whole class is "host": the example and the tests step the frames and reset the scene with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs one frame per Step in a fixed order, over shared lists of objects, pending destroys and
    /// coroutines.
    /// </summary>
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Host: one frame. Start for the components not yet started, Update, the coroutines,
        /// LateUpdate, then the destroys.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            foreach (Component component in Components())
            {
                if (component.awoken && !component.started && Runs(component))
                {
                    component.started = true;
                    // A Start written as a coroutine is called, but its returned enumerator is
                    // dropped here, whereas Unity runs it as a coroutine.
                    Send(component, "Start");
                }
            }
            Send("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.lastFrame < Time.frameCount && Time.time >= coroutine.resumeAt)
                {
                    Resume(coroutine);
                }
            }
            Send("LateUpdate");

            List<Object> destroyed = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (Object obj in destroyed)
            {
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.Attach(null);
                    DestroyTree(gameObject);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
            }
        }

        /// <summary>
        /// Host: an empty scene at time 0, with no key held, in play mode.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            Time.deltaTime = 0;
            Time.time = 0;
            Time.frameCount = 0;
            Input.keys.Clear();
            Application.isPlaying = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        private static void Resume(Coroutine coroutine)
        {
            coroutine.lastFrame = Time.frameCount;
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            // Only WaitForSeconds delays a coroutine here; any other yielded value, a nested
            // coroutine included, resumes it next frame, whereas Unity waits for a yielded
            // coroutine to finish.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static void Wake(Component component)
        {
            if (!component.awoken && !component.gameObject.isAsset && component.gameObject.activeInHierarchy && InThisMode(component))
            {
                component.awoken = true;
                Send(component, "Awake");
            }
        }

        internal static void WakeAll(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToList())
            {
                Wake(component);
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                WakeAll(child.gameObject);
            }
        }

        private static void DestroyTree(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children)
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            gameObject.destroyed = true;
            objects.Remove(gameObject);
        }

        private static List<Component> Components()
        {
            return objects.SelectMany(o => o.components).ToList();
        }

        private static bool InThisMode(Component component)
        {
            return Application.isPlaying || component.GetType().IsDefined(typeof(ExecuteInEditMode), true);
        }

        private static bool Runs(Component component)
        {
            return !component.destroyed && component.gameObject.activeInHierarchy && InThisMode(component)
                && (!(component is Behaviour behaviour) || behaviour.enabled);
        }

        private static void Send(string message)
        {
            foreach (Component component in Components())
            {
                if (component.started && Runs(component))
                {
                    Send(component, message);
                }
            }
        }

        // Calls the script's own Awake, Start, Update or LateUpdate, private or public, if it has one.
        private static void Send(Component component, string message)
        {
            Type type = component.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            // An exception thrown by a script leaves Step at once and skips the rest of the frame,
            // whereas Unity logs it and goes on with the other scripts.
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
