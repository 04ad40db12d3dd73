// Stand-in for the Unity engine (UnityEngine): the object model -- Object (with Unity's fake null),
// GameObject, Component, Transform, Behaviour and MonoBehaviour (Invoke, coroutines) -- plus Time,
// Input, Debug, Application, Resources, SystemInfo, QualitySettings and the attributes the scripts
// carry. The player loop that drives it all is in UnityEngine.Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false
    /// as a bool, as in Unity.
    /// </summary>
    public class Object
    {
        private static int nextId;

        private int instanceId = ++nextId;
        private string objectName = string.Empty;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.gameObject is GameObject go ? go.name : objectName; }
            set
            {
                if (this is Component c && c.gameObject is GameObject go)
                {
                    go.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        internal Object Copy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextId;
            return copy;
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in Engine.FindLive(type))
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object found in Engine.FindLive(typeof(T)))
            {
                list.Add((T)found);
            }
            return list.ToArray();
        }

        private static bool Same(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null);
            bool bNull = ReferenceEquals(b, null);
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return a.destroyed;
            }
            if (aNull)
            {
                return b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Same(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Same(a, b);
        }

        public static implicit operator bool(Object obj)
        {
            return !Same(obj, null);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? Same(this, o) : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    /// <summary>How SendMessage treats an object with no such method.</summary>
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    /// <summary>
    /// An object in the scene: a Transform, components, a tag and an active flag. Inactive
    /// objects and their children get no callbacks.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        private string tagName = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is accepted as a tag in this stub, unlike Unity, where assigning a tag
            // that is not defined in the project's tag manager throws a UnityException.
            set { tagName = value; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.activeFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    list.Add(found);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Components of type T on this object and its descendants that are active.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Engine.Hierarchy(this))
            {
                if (go.activeInHierarchy)
                {
                    list.AddRange(go.GetComponents<T>());
                }
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Activates or deactivates the object; its children follow through activeInHierarchy.</summary>
        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            List<GameObject> subtree = Engine.Hierarchy(this);
            List<bool> before = subtree.ConvertAll(go => go.activeInHierarchy);
            activeFlag = value;
            for (int i = 0; i < subtree.Count; i++)
            {
                if (before[i] != subtree[i].activeInHierarchy)
                {
                    Engine.ActivationChanged(subtree[i]);
                }
            }
        }

        public bool CompareTag(string tag)
        {
            return tagName == tag;
        }

        /// <summary>Calls the named method (no argument, or one) on every script of this object, if it is active.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (destroyed || !activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    received |= Engine.CallMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// A tag that is not defined gives null (and an empty array from FindGameObjectsWithTag) in
        /// this stub, unlike Unity, which throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy && go.tagName == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }

    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    /// <summary>
    /// Position, rotation and scale relative to the parent; world values are composed through the
    /// parent chain.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>Moves under newParent, keeping the world pose (worldPositionStays) or the local one.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            List<GameObject> subtree = Engine.Hierarchy(gameObject);
            List<bool> before = subtree.ConvertAll(go => go.activeInHierarchy);
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                gameObject.keepOnLoad = false;
                if (newParent.gameObject.isAsset)
                {
                    Engine.MarkAsset(gameObject);
                }
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                for (int i = 0; i < subtree.Count; i++)
                {
                    if (before[i] != subtree[i].activeInHierarchy)
                    {
                        Engine.ActivationChanged(subtree[i]);
                    }
                }
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        /// <summary>
        /// lossyScale is private in this stub, while Unity exposes Transform.lossyScale as a public
        /// read-only property.
        /// </summary>
        private Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    s = Vector3.Scale(s, t.localScl);
                }
                return s;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    if (this is MonoBehaviour mb)
                    {
                        Engine.Refresh(mb);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Base of every script. The player loop finds Awake, OnEnable, Start, FixedUpdate, Update,
    /// LateUpdate, OnDisable and OnDestroy by name, public or not.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        /// <summary>Calls the named method of this script after time seconds (scaled).</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>A running coroutine; yield it to wait for it to end.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldedFrame;
        internal double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Waits until the end of the current frame.</summary>
    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>A background load; the scripts only keep one in a field.</summary>
    public class AsyncOperation
    {
    }

    /// <summary>Inspector heading; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>Hides a field in the inspector; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>Frame timing. deltaTime is the frame's seconds times timeScale.</summary>
    public static class Time
    {
        internal static double now;
        internal static float frameDelta;
        internal static float scale = 1f;
        internal static float fixedStep = 0.02f;
        internal static bool inFixedStep;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedStep : frameDelta * scale; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }
    }

    /// <summary>Keyboard keys the scripts read.</summary>
    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>Input as the host reports it: key presses and the device tilt.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static Vector3 tilt;

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static Vector3 acceleration
        {
            get { return tilt; }
        }
    }

    /// <summary>The log, written to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// <summary>The running application: scenes (levels), data folder, links.</summary>
    public static class Application
    {
        /// <summary>Swaps to the named scene at the end of the current frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }

        /// <summary>Swaps to the scene registered at that index at the end of the current frame.</summary>
        public static void LoadLevel(int index)
        {
            Engine.RequestScene(Engine.SceneName(index));
        }

        public static int loadedLevel
        {
            get { return Engine.SceneIndex(Engine.currentScene); }
        }

        public static string loadedLevelName
        {
            get { return Engine.currentScene ?? string.Empty; }
        }

        public static string persistentDataPath
        {
            get { return EngineHost.PersistentDataPath; }
        }

        public static void OpenURL(string url)
        {
            // The URL is only written to the log here; Unity hands it to the platform to open in
            // the browser or a matching app.
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>Logs the request; the host decides when the program ends.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }

    /// <summary>Assets registered by the host under a path, as if in a Resources folder.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only GameObjects the host registered under a path can be found here, so a texture,
            // audio clip or other non-GameObject asset gives null, whereas Unity's Resources.Load
            // finds any asset type under a Resources folder.
            if (!Engine.prefabs.TryGetValue(path, out GameObject asset) || asset == null)
            {
                return null;
            }
            if (systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            return typeof(Component).IsAssignableFrom(systemTypeInstance) ? asset.GetComponent(systemTypeInstance) : null;
        }

        /// <summary>
        /// This stub does nothing and returns nothing, while Unity's UnloadUnusedAssets frees
        /// assets no longer referenced and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    /// <summary>The device's memory, as the host sets it.</summary>
    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return EngineHost.SystemMemorySize; }
        }
    }

    /// <summary>The chosen graphics quality level (0 lowest); nothing is drawn.</summary>
    public static class QualitySettings
    {
        /// <summary>
        /// The starting level is fixed at 2 in this stub; Unity starts at the level chosen for the
        /// platform in the project's quality settings.
        /// </summary>
        internal static int level = 2;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // The upper bound is fixed at 5 here rather than taken from the number of levels
            // defined in the project's quality settings, and applyExpensiveChanges is ignored.
            level = Math.Max(0, Math.Min(5, index));
            Debug.Log("QualitySettings.SetQualityLevel: " + level);
        }
    }
}
