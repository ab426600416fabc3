// 替身（stand-in）：这不是 Unity 引擎，只是 Unity 引擎的一个小替身，让游戏脚本能在 .NET 下编译和运行。
// 只有游戏脚本调用到的成员，按调用方写成；没有场景文件，所以 GetChild/GetComponent/GameObject.Find
// 第一次被问到时就建一个空白的对象（场景本来会有的那个）。帧循环由宿主程序（host/）驱动：见 Frames。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        // 复制对象及其子对象和组件（Unity 复制预制体时的行为）
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject copy = source.CloneTree(parent);
            copy.name = source.name + "(Clone)";
            if (copy.activeInHierarchy) Frames.Awake(copy);
            if (original is Component comp)
                return (T)(Object)copy.components[source.components.IndexOf(comp)];
            return (T)(Object)copy;
        }

        // 帧末才真正销毁
        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Frames.destroyQueue.Add(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other ? this == other : o is null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform; Unity's new GameObject gets a plain Transform.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            Frames.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Frames.Awake(this);
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!isPrefab && activeInHierarchy && !Frames.loading && c is MonoBehaviour m) Frames.Awake(m);
            return c;
        }

        // 没有场景文件：场景本来会挂着的组件，第一次被问到时建一个空白的
        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            if (typeof(T).IsAbstract || !typeof(Component).IsAssignableFrom(typeof(T))) return default(T);
            return (T)(object)AddComponent(typeof(T));
        }

        // "Canvas/Info" 这样的根路径；没有就建
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            GameObject root = Frames.objects.FirstOrDefault(o => !o.destroyed && !o.isPrefab && o.transform.parent == null && o.name == names[0])
                ?? new GameObject(names[0]);
            Transform t = root.transform;
            for (int i = 1; i < names.Length; i++)
            {
                Transform next = t.Find(names[i]);
                if (next == null)
                {
                    next = new GameObject(names[i]).transform;
                    next.SetParent(t);
                }
                t = next;
            }
            return t.gameObject;
        }

        internal GameObject CloneTree(Transform parent)
        {
            var copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.transform.localPosition = transform.localPosition;
            if (parent != null) copy.transform.SetParent(parent);
            for (int i = 1; i < components.Count; i++) copy.components.Add(components[i].CloneFor(copy));
            foreach (Transform child in transform.children.ToList())
                child.gameObject.CloneTree(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal virtual Component CloneFor(GameObject owner)
        {
            // A shallow copy: references to objects inside the copied tree still point at the
            // originals, whereas Unity's Instantiate redirects them to the copies.
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour m) { m.awoken = false; m.started = false; }
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // Adds local positions up the chain, with none of the rotation or scale Unity applies.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// Keeps localPosition, so the world position shifts; Unity's SetParent(p) keeps the world
        /// position instead.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
                gameObject.isPrefab = p.gameObject.isPrefab;
            }
        }

        // 没有场景文件：场景本来会有的子对象，第一次被问到时建一个空白的
        public Transform GetChild(int index)
        {
            while (children.Count <= index)
            {
                var g = new GameObject(children.Count.ToString());
                g.isPrefab = gameObject.isPrefab;
                if (g.isPrefab) Frames.objects.Remove(g);
                g.transform.SetParent(this);
            }
            return children[index];
        }

        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }

        /// <summary>
        /// Checks direct children by name only; Unity's Transform.Find also follows a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string n)
        {
            return children.FirstOrDefault(c => c.name == n && !c.gameObject.destroyed);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Runs even on an inactive object, up to its first yield, where Unity refuses with an
        /// error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Frames.coroutines.Add(co);
            Frames.Advance(co);
            return co;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>帧循环：宿主（host/）驱动它，Unity 的播放器本来做这些事</summary>
    public static class Frames
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<Exception> errors = new List<Exception>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        /// <summary>宿主正在搭场景：这期间加上的组件先不 Awake</summary>
        public static bool loading;
        /// <summary>宿主按名字搭场景（SceneManager.LoadScene 在帧末调用它）</summary>
        public static Action<string> sceneBuilder;

        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        static void Call(MonoBehaviour m, string method)
        {
            MethodInfo mi = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (mi == null) return;
            try
            {
                if (mi.ReturnType == typeof(IEnumerator)) m.StartCoroutine((IEnumerator)mi.Invoke(m, null));
                else mi.Invoke(m, null);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        public static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Awake(MonoBehaviour m)
        {
            if (m.awoken) return;
            m.awoken = true;
            Call(m, "Awake");
        }

        internal static void Awake(GameObject g)
        {
            if (g.isPrefab || loading) return;
            foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) Awake(m);
            foreach (Transform c in g.transform) if (c.gameObject.activeInHierarchy) Awake(c.gameObject);
        }

        /// <summary>场景搭好后：对所有活动对象的组件调用 Awake（Start 在第一帧调用）</summary>
        public static void AwakeAll()
        {
            foreach (var g in objects.ToList())
                if (!g.isPrefab && g.activeInHierarchy) Awake(g);
        }

        static IEnumerable<MonoBehaviour> Active()
        {
            return objects.ToList().Where(g => !g.isPrefab && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(m => m.enabled && !m.destroyed);
        }

        /// <summary>跑一帧：Start、Update、协程、帧末销毁和切换场景</summary>
        public static void Step(float deltaTime)
        {
            keysNow.Clear();
            keysNow.UnionWith(keysNext);
            keysNext.Clear();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var m in Active())
                if (!m.started) { m.started = true; Awake(m); Call(m, "Start"); }
            foreach (var m in Active())
                if (m.gameObject.activeInHierarchy && m.enabled) Call(m, "Update");
            foreach (var co in coroutines.ToList())
                if (!(co.waiting is WaitForEndOfFrame)) Resume(co);
            foreach (var co in coroutines.ToList())
                if (co.waiting is WaitForEndOfFrame) Resume(co);
            EndFrame();
        }

        public static void EndFrame()
        {
            foreach (var o in destroyQueue.ToList())
            {
                if (o is GameObject g) Remove(g);
                else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            }
            destroyQueue.Clear();
            coroutines.RemoveAll(Stopped);
            SceneManager.Swap();
        }

        static void Remove(GameObject g)
        {
            g.transform.SetParent(null);
            Kill(g);
        }

        // 销毁对象和它下面的一切
        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform) Kill(child.gameObject);
        }

        internal static void Clear()
        {
            foreach (var g in objects.ToList()) Kill(g);
            coroutines.Clear();
            destroyQueue.Clear();
        }

        // 和 Unity 一样：对象被销毁或隐藏，它的协程就停了
        static bool Stopped(Coroutine co)
        {
            return co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy;
        }

        static void Resume(Coroutine co)
        {
            if (Stopped(co)) return;
            if (co.waiting is WaitForSeconds && Time.time < co.resumeAt) return;
            Advance(co);
        }

        internal static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = co.stack.Peek().Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any other yielded value, a started Coroutine included, resumes next frame; Unity
                // would wait until that coroutine finishes.
                co.waiting = y;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                return;
            }
            co.done = true;
        }
    }
}
