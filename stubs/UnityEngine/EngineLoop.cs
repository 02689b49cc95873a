// Stand-in for UnityEngine (extra, not a Unity type): the frame loop (object registry, messages, coroutines, destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Does the engine's part: keeps the live objects, sends Unity's messages, runs coroutines
    /// and deferred destroys. The host calls RunFrame once per frame.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>While above zero (a scene being built, a tree being copied) no Awake/OnEnable is sent.</summary>
        internal static int hold;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Runs one frame of dt seconds: Time advances, then pending Start calls, Update on active
        /// enabled behaviours, coroutines, LateUpdate, end-of-frame coroutines, deferred Destroy, and a
        /// scene load requested during the frame.</summary>
        public static void RunFrame(float dt)
        {
            // Time moves by the dt the host passes in. Unity, by default, takes deltaTime from the
            // measured length of the real frame.
            Time.Advance(dt);
            MonoBehaviour[] starting = pendingStart.ToArray();
            pendingStart.Clear();
            foreach (MonoBehaviour mb in starting)
            {
                if (!mb.destroyed && mb.onState && !mb.started)
                {
                    mb.started = true;
                    if (Message(mb, "Start") is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            // Only Start, Update and LateUpdate are sent each frame. Unity also sends FixedUpdate
            // on its fixed physics timestep and OnGUI, and this loop never calls either.
            Tick("Update");
            RunCoroutines(false);
            Tick("LateUpdate");
            RunCoroutines(true);
            for (int pass = 0; pass < 8 && ProcessDestroys(); pass++)
            {
            }
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>For tests: destroys every object (OnDisable/OnDestroy are sent), forgets scene builders,
        /// loaded assets and pending work, and resets Time and QuitRequested.</summary>
        public static void Reset()
        {
            hold = 0;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            SceneManagement.SceneManager.Clear();
            Resources.Clear();
            Time.Reset();
            QuitRequested = false;
        }

        /// <summary>Sends an application message (e.g. "OnApplicationQuit", or "OnApplicationPause" with a
        /// bool) to every awake behaviour in the scene that declares it.</summary>
        public static void SendToAll(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.awoken)
                {
                    continue;
                }
                MethodInfo m = (value != null ? FindMethod(mb.GetType(), methodName, value, true) : null)
                    ?? FindMethod(mb.GetType(), methodName, null, false);
                if (m != null)
                {
                    Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
        }

        static void Tick(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.onState && !mb.destroyed)
                {
                    Message(mb, message);
                }
            }
        }

        /// <summary>Brings the behaviours of go and its descendants up to date with their active state.</summary>
        internal static void Refresh(GameObject go)
        {
            if (hold > 0 || go == null)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Apply(mb);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                Refresh(t.gameObject);
            }
        }

        /// <summary>Sends Awake (first time active), OnEnable or OnDisable as the behaviour's state requires;
        /// an inactive object's coroutines stop.</summary>
        internal static void Apply(MonoBehaviour mb)
        {
            if (hold > 0 || mb.destroyed)
            {
                return;
            }
            GameObject go = mb.gameObject;
            if (!mb.awoken && go.activeInHierarchy && !go.IsAsset)
            {
                mb.awoken = true;
                Message(mb, "Awake");
            }
            bool on = !mb.destroyed && mb.enabled && go.activeInHierarchy && !go.IsAsset;
            if (on && !mb.onState)
            {
                mb.onState = true;
                if (!mb.started && !pendingStart.Contains(mb))
                {
                    pendingStart.Add(mb);
                }
                Message(mb, "OnEnable");
            }
            else if (!on && mb.onState)
            {
                mb.onState = false;
                Message(mb, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                StopCoroutines(mb);
            }
        }

        /// <summary>Calls a parameterless Unity message if the behaviour's type declares it.</summary>
        static object Message(MonoBehaviour mb, string name)
        {
            Type t = mb.GetType();
            if (!messages.TryGetValue((t, name), out MethodInfo m))
            {
                messages[(t, name)] = m = FindMethod(t, name, null, false);
            }
            return m == null ? null : Invoke(mb, m, null);
        }

        /// <summary>Finds an instance method by name (public or not, on the type or a base) taking no
        /// argument, or, with withArg, one argument that accepts value.</summary>
        internal static MethodInfo FindMethod(Type type, string name, object value, bool withArg)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (!withArg && ps.Length == 0)
                    {
                        return m;
                    }
                    if (withArg && ps.Length == 1 && (value == null
                        ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null
                        : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls a method; an exception it throws is logged, as Unity does, and null returned.</summary>
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Runs a coroutine up to its next wait; a yielded IEnumerator runs nested.</summary>
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    foreach (Coroutine waiting in coroutines.ToArray())
                    {
                        if (waiting.wait == co && !waiting.done && !waiting.owner.destroyed && waiting.owner.gameObject.activeInHierarchy)
                        {
                            Step(waiting);
                        }
                    }
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    co.waitUntil = Time.now + w.seconds;
                }
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame || endOfFrame)
            {
                return co.wait is WaitForEndOfFrame && endOfFrame;
            }
            if (co.wait is Coroutine other)
            {
                return other.done;
            }
            return Time.frameCount > co.waitFrame && (!(co.wait is WaitForSeconds) || Time.now >= co.waitUntil - 1e-5);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == mb)
                {
                    co.done = true;
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj != null)
            {
                destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
            }
        }

        /// <summary>Destroys the queued objects that are due; false when none was.</summary>
        static bool ProcessDestroys()
        {
            List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(e => e.Value <= Time.now + 1e-5);
            if (due.Count == 0)
            {
                return false;
            }
            destroyQueue.RemoveAll(e => e.Value <= Time.now + 1e-5);
            foreach (KeyValuePair<Object, double> e in due)
            {
                DestroyNow(e.Key);
            }
            return true;
        }

        /// <summary>Destroys at once: a GameObject with its children (OnDisable on the whole tree, then
        /// OnDestroy), or one component.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                Transform[] tree = go.GetComponentsInChildren<Transform>(true);
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.onState)
                        {
                            mb.onState = false;
                            Message(mb, "OnDisable");
                        }
                    }
                }
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        Kill(c);
                    }
                    t.gameObject.destroyed = true;
                }
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component comp)
            {
                Kill(comp);
                comp.gameObject?.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.onState)
                {
                    mb.onState = false;
                    Message(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Message(mb, "OnDestroy");
                }
                StopCoroutines(mb);
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            c.destroyed = true;
        }

        /// <summary>The GameObjects and components of type T: on active scene objects, or (all) on every
        /// object including inactive ones and loaded assets.</summary>
        internal static List<Object> FindAll(Type type, bool all)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || (!all && (go.IsAsset || !go.activeInHierarchy)))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found;
        }

        internal static List<T> FindAll<T>(bool all) where T : Object
        {
            return FindAll(typeof(T), all).ConvertAll(o => (T)o);
        }
    }
}
