// Stand-in for the Unity engine's player loop (not rebuilt): Awake, Start and Update of the
// active MonoBehaviours each frame, and coroutines that wait on null, WWW, Coroutine and nested
// IEnumerators. Whoever plays the engine's part (stubs/Player, the tests) calls RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool done { get { return stack.Count == 0; } }

        internal bool Ready()
        {
            WWW www = waitFor as WWW;
            Coroutine inner = waitFor as Coroutine;
            return (www == null || www.isDone) && (inner == null || inner.done);
        }

        internal void Step()
        {
            waitFor = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    stack.Push((IEnumerator)top.Current);
                    continue;
                }
                // Any other yielded value, null included, resumes on the next frame, whatever
                // Unity would wait for.
                waitFor = top.Current;
                return;
            }
        }
    }

    public static class PlayerLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static int frameCount;

        /// <summary>The MonoBehaviour whose Awake, Start or Update runs now, or null.</summary>
        internal static Component running;

        /// <summary>The GameObjects at the top of the scene.</summary>
        public static IList<GameObject> Roots { get { return roots.AsReadOnly(); } }

        /// <summary>Runs one frame: Start once and then Update of every enabled MonoBehaviour on an active GameObject, then the coroutines.</summary>
        public static void RunFrame()
        {
            frameCount++;
            // Only Start and Update are called, whereas Unity also calls LateUpdate, FixedUpdate,
            // OnEnable and OnDisable.
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, behaviours);
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
                Call(mb, "Update");
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                // Only destruction of the owner stops a coroutine, whereas Unity also stops
                // coroutines when their GameObject is deactivated.
                if (co.owner.destroyed)
                {
                    coroutines.Remove(co);
                }
                else if (co.Ready())
                {
                    Run(co);
                }
            }
        }

        private static void Collect(GameObject go, List<MonoBehaviour> behaviours)
        {
            if (!go.activeSelf)
            {
                return;
            }
            foreach (Component comp in go.components.ToArray())
            {
                if (comp is MonoBehaviour)
                {
                    behaviours.Add((MonoBehaviour)comp);
                }
            }
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, behaviours);
            }
        }

        internal static void Awake(Component comp)
        {
            if (comp is MonoBehaviour)
            {
                Call(comp, "Awake");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Run(co);
            return co;
        }

        private static void Run(Coroutine co)
        {
            try
            {
                co.Step();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                co.stack.Clear();
            }
            if (co.done)
            {
                coroutines.Remove(co);
            }
        }

        private static void Call(Component comp, string methodName)
        {
            MethodInfo method = comp.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
            {
                return;
            }
            Component outer = running;
            running = comp;
            try
            {
                method.Invoke(comp, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
            finally
            {
                running = outer;
            }
        }
    }
}
