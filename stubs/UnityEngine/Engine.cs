// Stand-in for the Unity engine (UnityEngine): not Unity's code. The player loop that Unity runs: the lifecycle
// (Awake, OnEnable, Start, Update, OnDisable), coroutines and their yield instructions, Invoke, Instantiate with its
// copy of serialized fields, Destroy at the end of the frame, and scene loading. Engine.Step is the host's call that
// runs one frame; it is not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float waited;
        internal int startFrame;
    }

    public static class Engine
    {
        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly float rate;
            internal float time;
            internal Invocation(MonoBehaviour owner, string method, float time, float rate) { this.owner = owner; this.method = method; this.time = time; this.rate = rate; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool suspended;
        static int frame;

        /// <summary>The host's call: runs one frame of deltaTime seconds with the input given for it.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            frame++;
            foreach (var b in Behaviours().Where(b => b.isOn && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours().Where(b => b.isOn && b.started))
                Call(b, "Update");
            foreach (var i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                i.time -= deltaTime;
                if (i.time > 0) continue;
                if (i.rate < 0) invokes.Remove(i); else i.time += i.rate;
                Call(i.owner, i.method);
            }
            // Any yielded value that is neither WaitForSeconds nor a custom instruction resumes in
            // the next frame's step, including WaitForEndOfFrame and a nested Coroutine; Unity
            // resumes WaitForEndOfFrame at the end of the same frame and waits for a yielded
            // Coroutine to finish.
            foreach (var c in coroutines.ToList())
            {
                if (c.startFrame == frame || !coroutines.Contains(c)) continue;
                if (c.wait is WaitForSeconds w && (c.waited += deltaTime) < w.seconds) continue;
                if (c.wait is CustomYieldInstruction y && y.keepWaiting) continue;
                Advance(c);
            }
            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o is GameObject g) Kill(g);
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            if (SceneManager.pending >= 0) LoadPendingScene();
            Input.EndFrame();
        }

        static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        static void LoadPendingScene()
        {
            int index = SceneManager.pending;
            SceneManager.pending = -1;
            foreach (var g in objects.Where(g => g.transform.parent is null).ToList()) Kill(g);
            coroutines.Clear();
            invokes.Clear();
            suspended = true;
            try { SceneManager.builders[index](); }
            finally { suspended = false; }
            foreach (var g in objects.Where(g => g.transform.parent is null).ToList()) Refresh(g);
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m is null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            try { m?.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Wakes, enables or disables the behaviours of go and its children after a change of activity.</summary>
        internal static void Refresh(GameObject go)
        {
            if (suspended || go is null || go.destroyed) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                bool on = go.activeInHierarchy && b.enabled && b.awoken;
                if (on == b.isOn) continue;
                b.isOn = on;
                Call(b, on ? "OnEnable" : "OnDisable");
            }
            if (!go.activeInHierarchy) coroutines.RemoveAll(c => c.owner.gameObject == go);
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // The routine starts even when the owner's object is inactive, whereas Unity logs an
            // error and does not start it.
            var c = new Coroutine { owner = owner, routine = routine, startFrame = frame };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext())
                {
                    c.wait = c.routine.Current;
                    c.waited = 0;
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            coroutines.Remove(c);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is not null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.isOn).ToList())
            {
                b.isOn = false;
                Call(b, "OnDisable");
            }
            foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            g.transform.parent?.children.Remove(g.transform);
            objects.Remove(g);
            coroutines.RemoveAll(c => c.owner.gameObject == g);
            invokes.RemoveAll(i => i.owner.gameObject == g);
        }

        internal static T Instantiate<T>(T original, Vector3? position) where T : Object
        {
            var source = original is Component component ? component.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasSuspended = suspended;
            suspended = true;
            GameObject copy;
            try
            {
                copy = Clone(source.transform, null, map);
                foreach (var pair in map.Where(p => p.Key is Component).ToList())
                    CopyFields(pair.Key, pair.Value, map);
            }
            finally { suspended = wasSuspended; }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject Clone(Transform source, Transform parent, Dictionary<object, object> map)
        {
            var go = source is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.gameObject.tag;
            go.active = source.gameObject.active;
            map[source.gameObject] = go;
            map[source] = go.transform;
            go.transform.parentTransform = parent;
            parent?.children.Add(go.transform);
            foreach (var c in source.gameObject.components.Where(c => c is not Transform))
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in source.children) Clone(child, go.transform, map);
            return go;
        }

        // Serialized fields, as Unity copies them: the script's public or [SerializeField] fields, all of an engine type's.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = to.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (t.Namespace != null || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, MapValue(f.GetValue(from), map));
        }

        static object MapValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(MapValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(MapValue(item, map));
                    return newList;
                // A [Serializable] class is copied only when it has no namespace; one in a
                // namespace falls to default and is shared with the original, while Unity copies
                // it by value.
                case not null when value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Namespace == null:
                    var instance = Activator.CreateInstance(value.GetType());
                    CopyFields(value, instance, map);
                    return instance;
                // Any other reference, such as a dictionary or a non-serializable class in a
                // public field, is shared with the original; Unity does not serialize such fields,
                // so its copy keeps its own initial value.
                default:
                    return value;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int pending = -1;

        /// <summary>The host's call, not Unity's: the code that builds scene buildIndex.</summary>
        public static void RegisterScene(int buildIndex, Action build) => builders[buildIndex] = build;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
