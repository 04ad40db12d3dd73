// Stand-in for the Unity engine (UnityEngine): the player loop and the host API. EngineHost is how a
// program or test drives the stand-in: it registers scene builders and prefabs, loads scenes, runs
// frames (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines,
// destroys, then a pending scene load), presses keys, tilts the device and reports triggers and
// collisions. Engine holds the objects and runs the callbacks; an exception thrown by a script's
// callback is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Drives the engine stand-in. Scenes are builders (Action) run by LoadScene; while one runs,
    /// Awake/OnEnable of new components wait until it returns. Prefabs are GameObjects marked as
    /// assets: mark one with Prefab(new GameObject(...)) before adding its components (or make it
    /// inside a scene builder) so that its scripts never wake; Instantiate makes live clones.
    /// </summary>
    public static class EngineHost
    {
        private static string persistentDataPath;

        /// <summary>Destroys every object but the registered prefabs and clears time, input, invokes and coroutines.</summary>
        public static void Reset()
        {
            HashSet<GameObject> kept = new HashSet<GameObject>();
            foreach (GameObject prefab in Engine.prefabs.Values)
            {
                kept.UnionWith(Engine.Hierarchy(prefab));
            }
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.destroyed && !kept.Contains(go) && go.transform.parent == null)
                {
                    Engine.DestroyNow(go);
                }
            }
            Engine.ClearQueues();
            Time.now = 0.0;
            Time.frameDelta = 0f;
            Time.scale = 1f;
            Time.fixedStep = 0.02f;
            Input.pressed.Clear();
            Input.down.Clear();
            Input.tilt = Vector3.zero;
            QualitySettings.level = 2;
            Debug.Log("SystemInfo: " + SystemMemorySize + " MB of memory; QualitySettings: level " + QualitySettings.level);
        }

        /// <summary>Registers a scene; its index (Application.loadedLevel, LoadLevel(int)) is the registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int index = Engine.scenes.FindIndex(s => s.Key == name);
            if (index >= 0)
            {
                Engine.scenes[index] = new KeyValuePair<string, Action>(name, build);
            }
            else
            {
                Engine.scenes.Add(new KeyValuePair<string, Action>(name, build));
            }
        }

        /// <summary>Marks the prefab as an asset and makes Resources.Load(resourcesPath) return it.</summary>
        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            Prefab(prefab);
            Engine.prefabs[resourcesPath] = prefab;
        }

        /// <summary>Marks go and its children as an asset: out of the scene, no callbacks, not found by Find.</summary>
        public static GameObject Prefab(GameObject go)
        {
            Engine.MarkAsset(go);
            return go;
        }

        /// <summary>Swaps to the scene at once: all but DontDestroyOnLoad objects go, the builder runs, then Awake/OnEnable.</summary>
        public static void LoadScene(string name)
        {
            Engine.LoadScene(name);
        }

        /// <summary>Runs one frame of deltaTime seconds (before timeScale).</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Engine.Frame(deltaTime);
        }

        /// <summary>Runs frames of deltaTime until seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame(deltaTime);
            }
        }

        /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        /// <summary>The device tilt Input.acceleration reports.</summary>
        public static Vector3 Acceleration
        {
            get { return Input.tilt; }
            set { Input.tilt = value; }
        }

        /// <summary>Each object's scripts (and its Rigidbody's) get OnTriggerEnter with the other's Collider.</summary>
        public static void TriggerEnter(GameObject a, GameObject b)
        {
            Engine.Contact(a, b, "OnTriggerEnter", false);
        }

        /// <summary>Each object's scripts (and its Rigidbody's) get OnCollisionEnter with a Collision on the other.</summary>
        public static void Collide(GameObject a, GameObject b)
        {
            Engine.Contact(a, b, "OnCollisionEnter", true);
        }

        /// <summary>SystemInfo.systemMemorySize in MB: UNITY_SYSTEM_MEMORY_MB, else this machine's memory.</summary>
        public static int SystemMemorySize
        {
            get
            {
                return int.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_MEMORY_MB"), out int mb)
                    ? mb : (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
            }
        }

        /// <summary>Application.persistentDataPath: UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/TaxiGame.</summary>
        public static string PersistentDataPath
        {
            get
            {
                if (persistentDataPath == null)
                {
                    persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(persistentDataPath))
                    {
                        string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                        persistentDataPath = Path.Combine(home, ".local", "share", "TaxiGame");
                    }
                }
                Directory.CreateDirectory(persistentDataPath);
                return persistentDataPath;
            }
            set { persistentDataPath = value; }
        }

        /// <summary>Every live object of the scene (and DontDestroyOnLoad ones), active or not.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get { return Engine.LiveObjects(); }
        }
    }

    /// <summary>The engine's state and player loop.</summary>
    internal static class Engine
    {
        private sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        private const double Epsilon = 1e-5;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<Tuple<Type, string, Type, bool>, MethodInfo> methods = new Dictionary<Tuple<Type, string, Type, bool>, MethodInfo>();

        private static string pendingScene;
        internal static string currentScene;
        private static double fixedTime;
        private static bool building;
        private static int cloning;
        private static int frameCount;

        internal static void ClearQueues()
        {
            invocations.Clear();
            coroutines.Clear();
            destroys.Clear();
            pendingScene = null;
            currentScene = null;
            fixedTime = 0.0;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.isAsset)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>go and all its descendants, parents before children.</summary>
        internal static List<GameObject> Hierarchy(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
            {
                int insert = i + 1;
                foreach (Transform child in list[i].transform.children)
                {
                    list.Insert(insert++, child.gameObject);
                }
            }
            return list;
        }

        internal static void MarkAsset(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
            {
                g.isAsset = true;
            }
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (cloning == 0)
                {
                    Refresh(mb);
                }
            }
        }

        /// <summary>
        /// Brings a script's callbacks in line with its state: Awake once its object is active
        /// (not while a scene builds), then OnEnable/OnDisable as it is active and enabled.
        /// </summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || go.destroyed || go.isAsset)
            {
                return;
            }
            if (!go.activeInHierarchy)
            {
                if (mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    Call(mb, "OnDisable");
                }
                return;
            }
            if (!mb.awoken)
            {
                if (building)
                {
                    return;
                }
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || !go.activeInHierarchy)
                {
                    return;
                }
            }
            if (mb.enabledFlag && !mb.enabledCalled)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabledFlag && mb.enabledCalled)
            {
                mb.enabledCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                StopCoroutines(c => c.owner.gameObject == go);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Refresh(mb);
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, object argument, bool withArgument)
        {
            Tuple<Type, string, Type, bool> key = Tuple.Create(type, name, argument?.GetType(), withArgument);
            if (methods.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        found = found ?? m;
                    }
                    else if (withArgument && ps.Length == 1 && (argument == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(argument)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        private static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, null, false);
            if (m != null)
            {
                Call(mb, m, null);
            }
        }

        private static void Call(MonoBehaviour mb, MethodInfo m, object argument)
        {
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>Calls methodName with value (or without one) on mb; false if it has no such method.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, value, true);
            if (m == null)
            {
                return false;
            }
            Call(mb, m, value);
            return true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invocations.Add(new Invocation { target = target, method = method, due = Time.now + delay });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            Advance(c);
            if (!c.done)
            {
                coroutines.Add(c);
            }
            return c;
        }

        /// <summary>Runs the coroutine to its next yield; nested IEnumerators run inside it.</summary>
        private static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.stack.Clear();
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = yielded;
                c.yieldedFrame = frameCount;
                if (yielded is WaitForSeconds wait)
                {
                    c.resumeTime = Time.now + wait.seconds;
                }
                return;
            }
            c.done = true;
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object waiting = c.waitingFor;
            if (waiting is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || frameCount <= c.yieldedFrame)
            {
                return false;
            }
            if (waiting is WaitForSeconds)
            {
                return Time.now >= c.resumeTime - Epsilon;
            }
            if (waiting is Coroutine other)
            {
                return other.done;
            }
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy))
                {
                    c.done = true;
                }
                if (!c.done && Ready(c, endOfFrame))
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
            {
                if (match(c))
                {
                    c.done = true;
                }
            }
        }

        private static void RunInvokes()
        {
            List<Invocation> due = invocations.FindAll(i => Time.now >= i.due - Epsilon);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation invocation in due)
            {
                invocations.Remove(invocation);
                if (invocation.target.destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(invocation.target.GetType(), invocation.method, null, false);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + invocation.target.GetType().Name + "." + invocation.method + " couldn't be called.");
                    continue;
                }
                Call(invocation.target, m, null);
            }
        }

        /// <summary>Calls a per-frame callback on every started, active and enabled script.</summary>
        private static void Each(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.enabledCalled && !mb.destroyed)
                {
                    Call(mb, name);
                }
            }
        }

        private static void StartPending()
        {
            bool any = true;
            for (int pass = 0; any && pass < 100; pass++)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.enabledCalled && !mb.destroyed)
                    {
                        any = true;
                        mb.started = true;
                        Call(mb, "Start");
                    }
                }
            }
        }

        internal static void Frame(float deltaTime)
        {
            // Destroys asked for between frames (by a scene builder or the host) are done first.
            RunDestroys();
            frameCount++;
            Input.down.Clear();
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();
            Time.frameDelta = deltaTime;
            Time.now += deltaTime * Time.scale;

            StartPending();
            // Unlike Unity, this loop has no cap: Unity clamps each frame's time to
            // Time.maximumDeltaTime, which limits how many FixedUpdate steps one slow frame can
            // catch up. Here a long frame runs every step it covers; for example, Frame(1f) with
            // the default 0.02 step runs FixedUpdate 50 times.
            while (fixedTime + Time.fixedStep <= Time.now + Epsilon)
            {
                fixedTime += Time.fixedStep;
                Time.inFixedStep = true;
                try
                {
                    Each("FixedUpdate");
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            Each("Update");
            RunInvokes();
            RunCoroutines(false);
            Each("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.down.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
        }

        private static void RunDestroys()
        {
            List<KeyValuePair<Object, double>> due = destroys.FindAll(d => Time.now >= d.Value - Epsilon);
            destroys.RemoveAll(d => Time.now >= d.Value - Epsilon);
            foreach (KeyValuePair<Object, double> d in due)
            {
                DestroyNow(d.Key);
            }
        }

        /// <summary>Destroys an object now: OnDisable, then OnDestroy (for awoken scripts), then it reads as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> subtree = Hierarchy(go);
                List<MonoBehaviour> scripts = new List<MonoBehaviour>();
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is MonoBehaviour mb)
                        {
                            scripts.Add(mb);
                        }
                    }
                }
                foreach (MonoBehaviour mb in scripts)
                {
                    if (mb.enabledCalled && !mb.destroyed)
                    {
                        mb.enabledCalled = false;
                        Call(mb, "OnDisable");
                    }
                }
                foreach (MonoBehaviour mb in scripts)
                {
                    if (mb.awoken && !mb.destroyed)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (GameObject g in subtree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        Forget(c);
                    }
                    objects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour mb)
                {
                    if (mb.enabledCalled)
                    {
                        mb.enabledCalled = false;
                        Call(mb, "OnDisable");
                    }
                    if (mb.awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                component.gameObject.components.Remove(component);
                Forget(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                invocations.RemoveAll(i => i.target == mb);
                StopCoroutines(co => co.owner == mb);
            }
        }

        internal static void RequestScene(string name)
        {
            if (name == null || scenes.FindIndex(s => s.Key == name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            pendingScene = name;
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < scenes.Count ? scenes[index].Key : null;
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        internal static void LoadScene(string name)
        {
            int index = SceneIndex(name);
            if (index < 0)
            {
                throw new ArgumentException("No scene registered as '" + name + "'.");
            }
            pendingScene = null;
            foreach (GameObject go in LiveObjects())
            {
                if (!go.destroyed && go.transform.parentTransform == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            currentScene = name;
            building = true;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                building = false;
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                Refresh(mb);
            }
        }

        /// <summary>Instantiate: copies the object's whole hierarchy, remapping references inside it to the copies.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.Copy();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            cloning++;
            try
            {
                root = CloneObject(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                cloning--;
            }
            root.name = source.name + "(Clone)";
            root.transform.position = position ?? source.transform.position;
            root.transform.rotation = rotation ?? source.transform.rotation;
            foreach (GameObject go in Hierarchy(root))
            {
                ActivationChanged(go);
            }
            return map[original];
        }

        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeFlag = source.activeFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component c in source.components.ToArray())
            {
                if (!(c is Transform))
                {
                    map[c] = copy.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CloneObject(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            }
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (value is UnityEventBase unityEvent)
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(value.GetType(), true);
                copy.calls = unityEvent.calls.ConvertAll(call => RemapDelegate(call, map));
                return copy;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        private static Delegate RemapDelegate(Delegate call, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate single in call.GetInvocationList())
            {
                Delegate copy = single;
                if (single.Target is Object target && map.TryGetValue(target, out Object mapped))
                {
                    copy = Delegate.CreateDelegate(single.GetType(), mapped, single.Method);
                }
                result = Delegate.Combine(result, copy);
            }
            return result;
        }

        /// <summary>Delivers a trigger or collision to both objects' active, enabled scripts and their Rigidbody objects';
        /// as in Unity, nothing is delivered when either object is inactive.</summary>
        internal static void Contact(GameObject a, GameObject b, string message, bool collision)
        {
            Collider colliderA = RequireCollider(a);
            Collider colliderB = RequireCollider(b);
            // Unlike Unity, neither object needs a Rigidbody here. Unity reports a trigger or
            // collision only when at least one of the two objects has a Rigidbody.
            if (!a.activeInHierarchy || !b.activeInHierarchy)
            {
                return;
            }
            Deliver(a, message, collision ? new Collision(colliderB) : (object)colliderB);
            Deliver(b, message, collision ? new Collision(colliderA) : (object)colliderA);
        }

        private static Collider RequireCollider(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            if (c == null)
            {
                throw new ArgumentException("'" + go.name + "' has no Collider.");
            }
            return c;
        }

        private static void Deliver(GameObject go, string message, object argument)
        {
            List<GameObject> targets = new List<GameObject> { go };
            Rigidbody body = go.GetComponentInParent<Rigidbody>();
            if (body != null && body.gameObject != go)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject target in targets)
            {
                if (target.destroyed || !target.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in target.components.ToArray())
                {
                    // Only scripts whose OnEnable has run get the message here. Unity also sends
                    // OnTriggerEnter and OnCollisionEnter to disabled scripts, so that a script
                    // can enable itself when a contact happens.
                    if (c is MonoBehaviour mb && mb.enabledCalled && !mb.destroyed)
                    {
                        CallMessage(mb, message, argument);
                    }
                }
            }
        }
    }
}
