// Stand-in for the game engine (UnityEngine): the scene, the frame loop and what a host needs to
// drive them (Engine). Not an engine type: the example host and the tests use it to load scenes,
// set the input and step frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host drives: scenes, frames, input and the log.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Every line the game logged (Debug, device and service calls), in order.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Error lines and exceptions, which are also in Log.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Where each log line goes as it is written (the console by default).</summary>
        public static Action<string> Output = Console.WriteLine;

        internal static void Write(string line, bool error = false)
        {
            Log.Add(line);
            if (error) Errors.Add(line);
            Output?.Invoke(line);
        }

        /// <summary>Empties the scene and the engine's state, and reads the settings again.</summary>
        public static void Reset(int seed = 0)
        {
            foreach (GameObject g in Scene.Walk().ToList()) g.destroyed = true;
            Scene.roots.Clear();
            Scene.coroutines.Clear();
            Scene.pendingDestroy.Clear();
            Scene.asyncOps.Clear();
            Scene.touching.Clear();
            Scene.pendingLoad = null;
            Scene.frame = 0;
            Scene.pointer = null;
            Input.Clear();
            Time.now = Time.sinceLoad = 0;
            Time.timeScale = 1f;
            SceneManager.loadedIndex = -1;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Screen.SetResolution(1920, 1080, true);
            PlayerPrefs.Reload();
            Random.InitState(seed);
            Log.Clear();
            Errors.Clear();
        }

        /// <summary>Loads a registered scene now, by index or by name.</summary>
        public static void LoadScene(int index) => Scene.Load(SceneManager.Get(index));
        public static void LoadScene(string name) => Scene.Load(SceneManager.Get(name));

        /// <summary>Builds a prefab asset: outside the scene, never woken, instantiated active.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            GameObject go = new GameObject(name, false) { assetRoot = true };
            go.transformComponent = new Transform();
            go.Attach(go.transformComponent);
            Scene.building++;
            try { build(go); }
            finally { Scene.building--; }
            return go;
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step() => Scene.Frame();

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Scene.Frame();
        }

        /// <summary>The key is down for the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

        /// <summary>The pointer goes down on the object at a screen point and stays held.</summary>
        public static void Press(GameObject target, Vector3 screenPoint)
        {
            Scene.pointer = target;
            Scene.pointerDown = true;
            Scene.pointerUp = false;
            Input.mousePosition = screenPoint;
            Input.pointerHeld = true;
        }

        public static void Drag(Vector3 screenPoint) => Input.mousePosition = screenPoint;

        public static void Release()
        {
            Scene.pointerUp = true;
            Input.pointerHeld = false;
        }

        /// <summary>Tells every behaviour that the application quits, and saves the preferences.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Scene.Behaviours()) Scene.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Every object of the scene, depth first, active or not.</summary>
        public static IEnumerable<GameObject> Objects => Scene.Walk();
    }

    /// <summary>The loaded scene and the frame loop.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static SceneManager.Entry pendingLoad;
        internal static int building;
        internal static int frame;
        internal static bool inEndOfFrame;
        internal static GameObject pointer;
        internal static bool pointerDown, pointerUp;

        internal static IEnumerable<GameObject> Walk()
        {
            Stack<GameObject> todo = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (todo.Count > 0)
            {
                GameObject g = todo.Pop();
                yield return g;
                for (int i = g.transform.children.Count - 1; i >= 0; i--) todo.Push(g.transform.children[i].gameObject);
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject g in Walk().Where(g => g.activeInHierarchy).ToList())
            {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed)) yield return c;
            }
        }

        internal static IEnumerable<MonoBehaviour> Behaviours() =>
            Walk().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = Messages.Pick(mb.GetType(), message, false);
            if (m != null) Messages.Call(mb, m, null);
        }

        /// <summary>Brings the behaviours under an object in line with its active state: Awake on
        /// first activation, OnEnable and OnDisable on each change, coroutines stopped when it goes
        /// inactive. Nothing happens while the host builds a scene or on prefab assets.</summary>
        internal static void Sync(GameObject go)
        {
            if (building > 0 || !go.IsLive) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                if (go.activeInHierarchy && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool on = go.activeInHierarchy && mb.enabled && !mb.destroyed && !go.destroyed;
                if (on && !mb.enabledCalled)
                {
                    mb.enabledCalled = true;
                    Call(mb, "OnEnable");
                }
                else if (!on && mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    Call(mb, "OnDisable");
                }
                if (!go.activeInHierarchy) mb.StopRoutines();
            }
            foreach (Transform child in go.transform.children.ToList()) Sync(child.gameObject);
        }

        internal static void Load(SceneManager.Entry entry)
        {
            foreach (GameObject g in roots.Where(r => !r.persistent).ToList()) DestroyNow(g);
            pendingDestroy.RemoveAll(d => d.obj == null);
            pendingLoad = null;
            SceneManager.loadedIndex = entry.index;
            Engine.Write("[scene] " + entry.index + " (" + entry.name + ") loaded");
            Time.sinceLoad = 0;
            building++;
            try { entry.build(); }
            finally { building--; }
            foreach (GameObject g in roots.ToList()) Sync(g);
        }

        internal static void RequestLoad(SceneManager.Entry entry) => pendingLoad = entry;

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) pendingDestroy.Add((obj, Time.now + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            // A Transform passed here falls through to the object branch and destroys the whole
            // object, whereas Unity refuses to destroy a Transform and only logs an error.
            if (obj is Component c && !(c is Transform))
            {
                // A behaviour destroyed on its own gets OnDisable but no OnDestroy here, while
                // Unity also sends it OnDestroy.
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
                    mb.StopRoutines();
                }
                c.owner.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            // OnDestroy goes to every behaviour in the tree, including ones never awoken because
            // their object was never active, which Unity skips.
            foreach (MonoBehaviour mb in tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
                mb.StopRoutines();
                Call(mb, "OnDestroy");
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component k in g.components) k.destroyed = true;
            }
            if (pointer != null && pointer.destroyed) pointer = null;
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform c in g.transform.children) Collect(c.gameObject, into);
        }

        /// <summary>Instantiate: a deep copy of the object's hierarchy and components; fields that
        /// point into the copied hierarchy are pointed at the copy.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (Component k in map.Values.OfType<Component>()) Repoint(k, map);
                roots.Add(copy);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { building--; }
            Sync(copy);
            return original is Component comp ? (Object)map[comp] : copy;
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, false) { tag = src.tag, activeFlag = src.activeFlag };
            map[src] = g;
            foreach (Component c in src.components.Where(c => !c.destroyed))
            {
                Component k = c.CloneComponent();
                g.Attach(k);
                map[c] = k;
                if (c == src.transform) g.transformComponent = (Transform)k;
            }
            if (parent != null)
            {
                g.transform.parentTransform = parent.transform;
                parent.transform.children.Add(g.transform);
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, g, map);
            return g;
        }

        static void Repoint(Component k, Dictionary<Object, Object> map)
        {
            // Only fields that hold an Object, or an array of them, are repointed, so Objects
            // inside a List keep pointing at the original, unlike Unity, which remaps them too.
            for (Type t = k.GetType(); t != null && t.Assembly != typeof(Scene).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(k);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(k, mapped);
                    else if (v is Array a)
                    {
                        Array fresh = (Array)a.Clone();
                        for (int i = 0; i < fresh.Length; i++)
                            if (fresh.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) fresh.SetValue(me, i);
                        f.SetValue(k, fresh);
                    }
                }
            }
        }

        internal static void Frame()
        {
            frame++;
            // Every frame lasts exactly 1/60 s times timeScale, so at 0.5 time grows by about
            // 0.0083 s a frame, while Unity measures the real frame time instead.
            Time.deltaTime = Engine.FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.sinceLoad += Time.deltaTime;

            // Physics steps once per frame and this loop sends no FixedUpdate, unlike Unity's
            // separate fixed-timestep loop.
            Physics2D.Step();
            Collider.Step();
            PointerEvents();

            // One walk serves both: a behaviour created during Start is not started, so it waits
            // for the next frame either way.
            List<MonoBehaviour> live = Behaviours().ToList();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.enabledCalled || mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in live)
                if (mb.enabledCalled && mb.started && !mb.destroyed) Call(mb, "Update");

            foreach (Coroutine c in coroutines.ToList())
                if (c.Ready(false)) c.Run();
            foreach (AsyncOperation op in asyncOps.ToList()) op.Tick();

            inEndOfFrame = true;
            foreach (Coroutine c in coroutines.ToList())
                if (c.Ready(true)) c.Run();
            inEndOfFrame = false;

            foreach ((Object obj, double at) d in pendingDestroy.ToList())
            {
                if (d.at > Time.now + 1e-6) continue;
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingLoad != null) Load(pendingLoad);
            Input.keysDown.Clear();
        }

        static void PointerEvents()
        {
            // The target is the object the host pressed, and no ray is cast against colliders to
            // find it, as Unity does.
            GameObject target = pointer;
            if (target == null || !target.IsLive || !target.activeInHierarchy)
            {
                if (pointerUp) pointer = null;
                pointerDown = pointerUp = false;
                return;
            }
            if (pointerDown)
            {
                pointerDown = false;
                // Only down, over, drag and up are sent from here, with no OnMouseEnter,
                // OnMouseExit or OnMouseUpAsButton as Unity also sends.
                Messages.Send(target, "OnMouseDown", null);
                Messages.Send(target, "OnMouseOver", null);
            }
            else if (pointerUp)
            {
                pointerUp = false;
                pointer = null;
                Messages.Send(target, "OnMouseUp", null);
            }
            else if (Input.pointerHeld)
            {
                Messages.Send(target, "OnMouseDrag", null);
                Messages.Send(target, "OnMouseOver", null);
            }
        }
    }
}
