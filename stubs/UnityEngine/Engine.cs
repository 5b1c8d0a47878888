// Stand-in for the Unity engine's player loop (UnityEngine): the world of objects, lifecycle messages, the frame loop and scene wiring.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal double due;
            internal float repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly HashSet<GameObject> prefabs = new HashSet<GameObject>();
        internal static bool inFrame, inFixedStep;
        internal static long fixedSteps;
        private static double fixedAccumulator;

        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        #region World
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in objects)
            {
                go.engineDestroyed = true;
                foreach (Component c in go.components) c.engineDestroyed = true;
            }
            objects.Clear();
            prefabs.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            Coroutines.all.Clear();
            SceneManager.Reset();
            Physics.Reset();
            Time.Reset();
            fixedAccumulator = 0;
            fixedSteps = 0;
            inFrame = inFixedStep = false;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.QuitRequested = false;
            PlayerPrefs.Reset();
            Input.Reset();
            // Every reset starts in landscape-left with both landscape autorotations on, a fixed
            // state; Unity takes these from the player settings and the device.
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.autorotateToLandscapeLeft = Screen.autorotateToLandscapeRight = true;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        public static void RunFrame()
        {
            inFrame = true;
            try
            {
                Time.Advance();
                SceneManager.ProcessPending();
                Broadcast("Start");
                fixedAccumulator += Time.deltaTime;
                // The catch-up here has no cap: a long frame runs as many fixed steps as fit,
                // where Unity limits it by Time.maximumDeltaTime.
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    inFixedStep = true;
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    fixedSteps++;
                    Coroutines.Resume(1);
                    inFixedStep = false;
                }
                Broadcast("Update");
                RunInvokes();
                Coroutines.Resume(0);
                Broadcast("LateUpdate");
                Coroutines.Resume(2);
                while (pendingDestroy.Count > 0)
                {
                    Object o = pendingDestroy[0];
                    pendingDestroy.RemoveAt(0);
                    DestroyNow(o);
                }
            }
            finally
            {
                inFrame = inFixedStep = false;
            }
        }

        // Start runs once, before the first per-frame message of an enabled component on an active object.
        private static void Broadcast(string message)
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour b) live.Add(b);
            foreach (MonoBehaviour b in live)
            {
                if (b.engineDestroyed || !b.engineEnabled) continue;
                if (!b.engineStarted)
                {
                    b.engineStarted = true;
                    Message(b, "Start");
                    if (b.engineDestroyed || !b.engineEnabled) continue;
                }
                if (message != "Start") Message(b, message);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Time.timeValue + delay - 1e-6, repeat = repeat });
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Contains(inv) || inv.due > Time.timeValue) continue;
                if (inv.target.engineDestroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.due += inv.repeat;
                else invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.target.GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, m, null);
            }
        }
        #endregion

        #region Lifecycle
        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b) UpdateState(b);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        // Brings Awake/OnEnable/OnDisable up to date with the object's active state and the script's enabled flag.
        internal static void UpdateState(MonoBehaviour b)
        {
            if (b.engineDestroyed) return;
            if (!b.gameObject.activeInHierarchy)
            {
                Coroutines.StopAll(b);
                if (b.engineEnabled) { b.engineEnabled = false; Message(b, "OnDisable"); }
                return;
            }
            if (!b.engineAwoken)
            {
                b.engineAwoken = true;
                Message(b, "Awake");
                if (b.engineDestroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabled && !b.engineEnabled) { b.engineEnabled = true; Message(b, "OnEnable"); }
            else if (!b.enabled && b.engineEnabled) { b.engineEnabled = false; Message(b, "OnDisable"); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.engineDestroyed) return;
            pendingDestroy.Remove(obj);
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.Detach();
            }
            else if (obj is MonoBehaviour b)
            {
                DestroyScript(b);
                b.gameObject.components.Remove(b);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.engineDestroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Transform)) obj.engineDestroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b) DestroyScript(b);
                else c.engineDestroyed = true;
            go.engineDestroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        private static void DestroyScript(MonoBehaviour b)
        {
            if (b.engineDestroyed) return;
            if (b.engineEnabled) { b.engineEnabled = false; Message(b, "OnDisable"); }
            Coroutines.StopAll(b);
            invokes.RemoveAll(i => i.target == b);
            if (b.engineAwoken) Message(b, "OnDestroy");
            b.engineDestroyed = true;
        }
        #endregion

        #region Messages
        // Finds a method by name (private or public, on the class or its bases), as Unity does; argc -1 takes any.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && (argc < 0 || m.GetParameters().Length == argc)) { found = m; break; }
            methodCache[key] = found;
            return found;
        }

        internal static void Message(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name, args.Length);
            if (m != null) Call(b, m, args.Length == 0 ? null : args);
        }

        // Unity logs what a script throws and goes on; an IEnumerator message runs as a coroutine.
        internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e) b.StartCoroutine(e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        #endregion

        #region Serialization
        internal static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System")
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // Public or [SerializeField] instance fields that are not [NonSerialized], readonly or const.
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral)
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        // What Unity's serializer gives a new script: "" for strings, empty lists and arrays, new plain serializable classes.
        internal static void InitSerializedFields(MonoBehaviour b) { InitFields(b, true); }

        private static void InitFields(object target, bool nested)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (nested && IsPlainSerializable(ft))
                {
                    object value = Activator.CreateInstance(ft, true);
                    // The inner call passes false, so only one level of nested plain classes is
                    // created; Unity's serializer goes deeper, up to its depth limit.
                    InitFields(value, false);
                    f.SetValue(target, value);
                }
            }
        }
        #endregion

        // Marks an object as a prefab asset, as the scene's prefab fields refer to one: it stays
        // inactive and out of the scene's life, and each Instantiate of it comes out active.
        public static GameObject Prefab(GameObject go)
        {
            go.SetActive(false);
            prefabs.Add(go);
            return go;
        }

        #region Wire
        public static void Wire(GameObject root) { Wire(root, 0); }

        private static void Wire(GameObject root, int depth)
        {
            foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true))
                FillReferences(b, b.gameObject, depth, true);
        }

        /// <summary>
        /// Unity leaves an unassigned reference field null at run time; this stub fills such
        /// serialized fields, on the script and one level into its plain classes.
        /// </summary>
        private static void FillReferences(object target, GameObject owner, int depth, bool nested)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object value = f.GetValue(target);
                if (typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    if (ReferenceEquals(value, null))
                    {
                        // A field of one of the game's own components gets the scene's object of
                        // that type, as the scene wired it; anything else a blank placeholder.
                        Object placeholder = SceneObject(f.FieldType) ?? Placeholder(f.FieldType, f.Name, owner, depth);
                        if (!ReferenceEquals(placeholder, null)) f.SetValue(target, placeholder);
                    }
                }
                else if (nested && value != null && IsPlainSerializable(f.FieldType)) FillReferences(value, owner, depth, false);
            }
        }

        private static Object SceneObject(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.Assembly == typeof(Engine).Assembly) return null;
            foreach (GameObject go in objects)
            {
                Component c = go.GetComponent(type);
                if (!ReferenceEquals(c, null)) return c;
            }
            return null;
        }

        private static Object Placeholder(Type type, string name, GameObject owner, int depth)
        {
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.enginePlaceholder = true;
                go.SetActive(false);
                go.transform.SetParent(owner.transform, false);
                Object result = go;
                if (type == typeof(Transform)) result = go.transform;
                else if (type != typeof(GameObject)) result = go.AddComponent(type);
                if (depth + 1 < 2) Wire(go, depth + 1);
                go.SetActive(true);
                return result;
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
        #endregion
    }
}
