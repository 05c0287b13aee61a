// Plain stand-in for the Unity player loop: not a Unity type. The host (the example or a test)
// calls Frame once per frame with the frame's step; Reset starts a new scene, as a restart would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyQueue = new List<GameObject>();
        static List<Action> nextFrame = new List<Action>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Runs an action at the start of the next frame (messages from the device side).
        public static void NextFrame(Action action)
        {
            lock (nextFrame)
            {
                nextFrame.Add(action);
            }
        }

        // Calls the named method on every component of every active object, as Unity does for
        // application messages such as OnApplicationPause.
        public static void Broadcast(string methodName, object value)
        {
            foreach (GameObject go in objects.Where(o => o.activeInHierarchy).ToList())
            {
                go.SendMessage(methodName, value);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            lock (nextFrame)
            {
                nextFrame.Clear();
            }
            Time.Reset();
            Resources.prefabs.Clear();
            PlayerPrefs.values = null;
            Input.mousePosition = Vector3.zero;
            Input.mouseButtonHeld = false;
        }

        /// <summary>
        /// Unlike Unity's loop, no FixedUpdate or LateUpdate is ever called here.
        /// </summary>
        public static void Frame(float step)
        {
            Time.Advance(step);
            List<Action> actions;
            lock (nextFrame)
            {
                actions = nextFrame.ToList();
                nextFrame.Clear();
            }
            foreach (Action action in actions)
            {
                Guard(action);
            }

            List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour m in live.Where(m => m.awoken && !m.started && m.enabled))
            {
                m.started = true;
                Call(m, "Start", null);
            }
            foreach (MonoBehaviour m in live)
            {
                if (m.started && m.enabled && m.gameObject.activeInHierarchy)
                {
                    Call(m, "Update", null);
                }
            }
            foreach (MonoBehaviour m in live)
            {
                foreach (Coroutine c in m.coroutines.ToList())
                {
                    if (m.gameObject.activeInHierarchy && m.coroutines.Contains(c) && Ready(c) && !Step(c))
                    {
                        m.coroutines.Remove(c);
                    }
                }
            }

            foreach (GameObject go in destroyQueue.ToList())
            {
                go.transform.parent = null;
                DestroyNow(go);
            }
            destroyQueue.Clear();
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to the destroyed components, unlike Unity, which calls
        /// both.
        /// </summary>
        static void DestroyNow(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                DestroyNow(child.gameObject);
            }
        }

        static bool Ready(Coroutine c)
        {
            object wait = c.routine.Current;
            if (c.lastFrame == Time.frameCount)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= c.waitUntil;
            }
            // Any other yielded value, such as a Coroutine or a nested IEnumerator, resumes on the
            // next frame, where Unity waits for that coroutine to finish.
            return !(wait is CustomYieldInstruction y && y.keepWaiting);
        }

        // Runs the routine to its next yield; false once it ends or throws.
        internal static bool Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (more && c.routine.Current is WaitForSeconds w)
            {
                c.waitUntil = Time.time + w.seconds;
            }
            return more;
        }

        internal static void StopCoroutines(GameObject go)
        {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>())
            {
                m.coroutines.Clear();
            }
            foreach (Transform child in go.transform.children)
            {
                StopCoroutines(child.gameObject);
            }
        }

        // Awake (once) then OnEnable for each component of an object that has just become active.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (!m.awoken)
                {
                    m.awoken = true;
                    Call(m, "Awake", null);
                }
                if (m.enabled)
                {
                    Call(m, "OnEnable", null);
                }
            }
        }

        // Calls a method of any visibility by name, as Unity's messages do; an exception is
        // logged and the frame goes on.
        internal static void Call(Component c, string name, object value)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                method = methods[(type, name)] = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (method != null)
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                Guard(() => method.Invoke(c, args));
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
