// Stand-in for the game engine (UnityEngine): Object, GameObject, Component and Behaviour.
// Objects live in the scene that the host builds; prefab assets live outside it. Written from the
// scripts' calls, not from the engine's sources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        internal virtual bool IsDestroyed => destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDestroyed;

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static Object Instantiate(Object original) => Scene.Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Scene.Clone(original, position, rotation);

        public static void Destroy(Object obj) => Scene.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Scene.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Scene.FindAll(type).FirstOrDefault();

        /// <summary>Active scene objects only; the array's runtime type is type[].</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Scene.FindAll(type).ToList();
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeFlag = true;
        internal bool persistent;
        internal bool assetRoot;
        /// <summary>
        /// Any string is stored here; Unity throws when a tag is set that its tag manager does not
        /// define.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform();
            Attach(transformComponent);
            Scene.roots.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            if (inScene) Scene.roots.Add(this);
        }

        public Transform transform => transformComponent;
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Prefab assets are kept out of the scene: not found, not updated.</summary>
        internal bool IsAsset => transform.root.gameObject.assetRoot;
        internal bool IsLive => !destroyed && !IsAsset && Scene.roots.Contains(transform.root.gameObject);

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Scene.Sync(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponents<T>() where T : class => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            if (type == typeof(RectTransform) || type.IsSubclassOf(typeof(RectTransform)))
            {
                if (transformComponent is RectTransform) return transformComponent;
                RectTransform rect = new RectTransform();
                rect.CopyFrom(transformComponent);
                components[components.IndexOf(transformComponent)] = rect;
                rect.owner = this;
                transformComponent = rect;
                return rect;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Scene.Sync(this);
            return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        /// <summary>Calls the method on every behaviour of the object, public or not, instance or
        /// static; with no receiver, an error line is logged.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!Messages.Send(this, methodName, value))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) =>
            Scene.Walk().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }
        internal override bool IsDestroyed => destroyed || owner == null || owner.destroyed;

        public T GetComponent<T>() where T : class => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);

        /// <summary>A copy for Instantiate, with the engine's own state reset.</summary>
        internal virtual Component CloneComponent()
        {
            Component c = (Component)MemberwiseClone();
            c.owner = null;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (owner != null) Scene.Sync(owner);
            }
        }
    }

    /// <summary>Finds message methods by name on a behaviour's own classes, public or not.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t.Assembly != typeof(Messages).Assembly; t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance |
                    BindingFlags.Static | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
            return cache[(type, name)] = list.ToArray();
        }

        internal static MethodInfo Pick(Type type, string name, bool withValue)
        {
            MethodInfo[] ms = Find(type, name);
            return ms.FirstOrDefault(m => m.GetParameters().Length == (withValue ? 1 : 0)) ?? ms.FirstOrDefault();
        }

        /// <summary>Calls the method; an exception in it is logged, as the engine does.</summary>
        internal static object Call(MonoBehaviour target, MethodInfo m, object value)
        {
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
                object result = m.Invoke(m.IsStatic ? null : target, args);
                if (result is System.Collections.IEnumerator routine && target.gameObject.activeInHierarchy)
                    target.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Pick(mb.GetType(), name, value != null);
                if (m == null) continue;
                any = true;
                Call(mb, m, value);
            }
            return any;
        }
    }
}
