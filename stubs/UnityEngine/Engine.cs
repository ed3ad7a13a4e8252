// Stand-in for the Unity engine: the host-facing Engine that plays Unity's player loop
// (object registry, messages, frames, coroutines, scenes, cloning and scene references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<string> Log = new List<string>();

        /// <summary>What the stand-ins showed the player outside the windows (ads, pages, the quit); also logged. The host prints and clears it.</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Set by Application.Quit: no more frames run.</summary>
        public static bool HasQuit { get; private set; }

        public static string ResourcesFolder { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static int building, inFrame;

        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- host API ----

        public static void Reset()
        {
            // Live objects are destroyed as quitting does (OnDisable, OnDestroy), then everything is forgotten.
            building = inFrame = 0;
            foreach (var go in objects.Where(g => !g.asset && !g.destroyed && g.transform._parent == null).ToList()) DestroyNow(go);
            foreach (var go in objects.ToArray())
            {
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            pendingWake.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            scenes.Clear();
            prefabs.Clear();
            Time.now = 0;
            Time.frameCount = 0;
            Input.pressed.Clear();
            Input.down.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.loadedLevelName = "";
            Log.Clear();
            Shown.Clear();
            HasQuit = false;
            // The SDK stand-ins keep their own state in statics: each such class has an internal static ResetState().
            foreach (var reset in typeof(Engine).Assembly.GetTypes().Select(t => t.GetMethod("ResetState", BindingFlags.Static | BindingFlags.NonPublic, Type.EmptyTypes)).Where(m => m != null))
                reset.Invoke(null, null);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Every live scene object, the inactive ones too (the host finds windows by name).</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.asset && !g.destroyed).ToList();

        public static void RegisterPrefab(string name, GameObject prefab)
        {
            foreach (var g in prefab.Tree(true)) g.asset = true;
            prefabs[name] = prefab;
        }

        public static void Frame()
        {
            inFrame++;
            try
            {
                Time.frameCount++;
                Time.now += Time.deltaTime;
                Input.down.Clear();
                Input.down.UnionWith(Input.pressed);
                Input.pressed.Clear();
                var all = Behaviours();
                foreach (var b in all)
                    if (b.live && !b.started && !b.destroyed)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                // Only Start, Update, coroutines and LateUpdate run in a frame; Unity's player
                // loop also sends FixedUpdate and the rendering messages, which are never called
                // here.
                foreach (var b in all) if (b.live && b.started && !b.destroyed) Call(b, "Update");
                foreach (var c in coroutines.ToArray())
                    if (!c.done && c.stepFrame != Time.frameCount && Ready(c)) Step(c);
                foreach (var b in all) if (b.live && b.started && !b.destroyed) Call(b, "LateUpdate");
                Input.down.Clear();
            }
            finally { inFrame--; }
            var doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var o in doomed) DestroyNow(o);
        }

        public static void Wait(float seconds)
        {
            var end = Time.now + seconds - 1e-6;
            while (Time.now < end && !HasQuit) Frame();
        }

        /// <summary>The player sees this outside the windows.</summary>
        public static void Show(string what)
        {
            Log.Add(what);
            Shown.Add(what);
        }

        /// <summary>Unity sends OnApplicationQuit to every live behaviour, once, and ends the game.</summary>
        internal static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            Show("quit");
            // Only OnApplicationQuit is sent and every object stays alive; Unity then also sends
            // OnDisable and OnDestroy as it tears the scene down, which here happens only on
            // Reset.
            foreach (var b in Behaviours())
                if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnApplicationQuit");
        }

        public static void PressKey(KeyCode key) => Input.pressed.Add(key);

        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void ApplicationFocus(bool focused) => Broadcast("OnApplicationFocus", focused);

        private static void Broadcast(string message, bool value)
        {
            foreach (var b in Behaviours())
                if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Invoke(b, message, value, true);
        }

        // ---- registry and life cycle ----

        internal static void Register(GameObject go) => objects.Add(go);

        private static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => !g.asset).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static IEnumerable<Object> FindObjects(Type type) =>
            objects.Where(g => !g.asset && g.activeInHierarchy)
                .SelectMany(g => Enumerable.Repeat<Object>(g, 1).Concat(g.components))
                .Where(type.IsInstanceOfType);

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            return c;
        }

        private static void Wake(MonoBehaviour b)
        {
            if (b.go.asset || b.destroyed) return;
            if (building > 0)
            {
                pendingWake.Add(b);
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.go.activeInHierarchy)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour b)
        {
            StopCoroutines(b, c => true);
            if (!b.live) return;
            b.live = false;
            Call(b, "OnDisable");
        }

        /// <summary>Sends the messages of an object (and its active children) becoming active or inactive.</summary>
        internal static void SetLive(GameObject go, bool on)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b) { if (on) Wake(b); else Sleep(b); }
            foreach (var child in go.transform.children.ToArray())
                if (child.go.active) SetLive(child.go, on);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!b.awoken || !b.go.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.live)
            {
                b.live = false;
                Call(b, "OnDisable");
            }
        }

        private static void Build(Action action)
        {
            building++;
            try { action(); }
            finally
            {
                if (--building == 0)
                {
                    var wake = pendingWake.ToArray();
                    pendingWake.Clear();
                    foreach (var b in wake)
                        if (!b.destroyed && b.go.activeInHierarchy) Wake(b);
                }
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Outside a frame the object is destroyed at once, inside the caller's statement;
            // Unity always defers Destroy until after the current update loop.
            if (inFrame > 0) { if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj); }
            else DestroyNow(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) SetLive(go, false);
                DestroyTree(go);
                go.transform._parent?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b) { Sleep(b); if (b.awoken) Call(b, "OnDestroy"); }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.go);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b) { Sleep(b); if (b.awoken) Call(b, "OnDestroy"); }
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // ---- scenes ----

        internal static AsyncOperation LoadScene(string name, bool additive)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return new AsyncOperation();
            }
            if (!additive)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && !go.asset && !go.keep && go.transform.parent == null) DestroyNow(go);
                Application.loadedLevelName = name;
            }
            // The scene is built inside this call even for LoadLevelAdditiveAsync, whereas Unity
            // loads an asynchronous scene over later frames.
            Build(build);
            return new AsyncOperation();
        }

        // ---- messages ----

        /// <summary>Methods of that name with at most one parameter, from the most derived class down to MonoBehaviour.</summary>
        private static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (methods.TryGetValue((type, name), out found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(Declared).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
            return methods[(type, name)] = list.ToArray();
        }

        public static MethodInfo FindMessage(Type type, string name, bool hasArg)
        {
            var ms = Methods(type, name);
            return (hasArg ? ms.FirstOrDefault(m => m.GetParameters().Length == 1) : null)
                   ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        private static void Call(MonoBehaviour b, string message) => Invoke(b, message, null, false);

        /// <summary>Calls the method with the argument if it takes one, else without; an IEnumerator result runs as a coroutine.</summary>
        private static bool Invoke(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            var ms = Methods(b.GetType(), name);
            if (ms.Length == 0) return false;
            var m = hasArg ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Accepts(x.GetParameters()[0].ParameterType, arg)) : null;
            var args = m != null ? new[] { arg } : null;
            m = m ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name);
                return true;
            }
            try
            {
                if (m.Invoke(b, args) is IEnumerator routine) StartCoroutine(b, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        private static bool Accepts(Type type, object arg) =>
            arg == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(arg);

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
        {
            var any = false;
            var targets = broadcast ? go.Tree(false).ToList() : go.activeInHierarchy ? new List<GameObject> { go } : new List<GameObject>();
            foreach (var g in targets)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) any |= Invoke(b, name, arg, hasArg);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = owner, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.now >= c.resumeAt - 1e-6;
                case Coroutine child: return child.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        /// <summary>Runs the coroutine up to its next wait; a finished nested coroutine lets it go on at once.</summary>
        private static void Step(Coroutine c)
        {
            while (true)
            {
                c.stepFrame = Time.frameCount;
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (c.done) return;
                if (!more)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    foreach (var parent in coroutines.Where(p => p.waitFor == c).ToList())
                        if (!parent.done) Step(parent);
                    return;
                }
                c.waitFor = c.routine.Current;
                if (c.waitFor is WaitForSeconds w) c.resumeAt = Time.now + w.seconds;
                if (c.waitFor is IEnumerator nested)
                {
                    var child = new Coroutine { routine = nested, owner = c.owner };
                    c.waitFor = child;
                    coroutines.Add(child);
                    Step(child);
                }
                if (!(c.waitFor is Coroutine done && done.done)) return;
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.go;
            if (go == null) return original.CloneAsset();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = null;
            Build(() =>
            {
                clone = CloneTree(go, null, map);
                clone.name = go.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map, 0);
            });
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { active = src.active, };
            map[src] = go;
            var t = go.transform;
            map[src.transform] = t;
            t._parent = parent;
            parent?.children.Add(t);
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            foreach (var c in src.components.Skip(1))
            {
                var copy = AddComponent(go, c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CloneTree(child.go, t, map);
            return go;
        }

        private static readonly object Skip = new object();

        /// <summary>Copies the fields Unity serializes (all fields for the stand-ins' own components).</summary>
        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly != typeof(Engine).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    var v = CopyValue(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (depth > 7) return Skip;
            var type = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++)
                {
                    var e = CopyValue(a.GetValue(i), map, depth + 1);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v)
                {
                    var e = CopyValue(item, map, depth + 1);
                    list.Add(e == Skip ? null : e);
                }
                return list;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return Skip;
            var instance = Activator.CreateInstance(type, true);
            CopyFields(v, instance, map, depth + 1);
            return instance;
        }

        // ---- scene references ----

        /// <summary>Fills each unset public or [SerializeField] field as a scene would: GameObjects and
        /// components become new children named after the field, [Serializable] classes new instances.</summary>
        public static void FillReferences(Component component) => Build(() => Fill(component, component.gameObject, new List<Component>(), 0));

        /// <summary>A field whose type a component higher up in this fill already has points at that one (the way
        /// a window's menu field points at the menu), so cycles do not grow.</summary>
        private static void Fill(object target, GameObject owner, List<Component> path, int depth)
        {
            if (depth > 6) return;
            var ancestors = path;
            if (target is Component self) path = path.Append(self).ToList();
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    var ft = f.FieldType;
                    if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
                    if (ft.IsValueType || ft.IsAbstract || ft.IsInterface || typeof(Delegate).IsAssignableFrom(ft)) continue;
                    if (ft == typeof(GameObject)) f.SetValue(target, Child(owner, f.Name));
                    else if (ft == typeof(Transform)) f.SetValue(target, Child(owner, f.Name).transform);
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        var known = ancestors.LastOrDefault(ft.IsInstanceOfType);
                        if (known != null) { f.SetValue(target, known); continue; }
                        var go = Child(owner, f.Name);
                        var c = go.AddComponent(ft);
                        f.SetValue(target, c);
                        Fill(c, go, path, depth + 1);
                    }
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
                             && ft.Namespace != "UnityEngine" && !typeof(IEnumerable).IsAssignableFrom(ft))
                    {
                        var instance = Activator.CreateInstance(ft, true);
                        f.SetValue(target, instance);
                        Fill(instance, owner, path, depth + 1);
                    }
                }
        }

        private static GameObject Child(GameObject owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
