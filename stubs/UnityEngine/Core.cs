// Stand-in for the Unity engine (UnityEngine), not Unity itself: objects, components, messages,
// frames and scenes, enough for the game's scripts to run. Engine is the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model so that game scripts run without the engine. GameObjects hold
    /// components, and scripts receive Awake, OnEnable, Start, Update, OnDisable and OnDestroy
    /// through a reflective lookup by name. Engine drives each frame through Step, which runs Start
    /// and Update, then due Invoke calls, then coroutines, then queued destroys. Lifecycle calls
    /// are held back while Build or Copy sets s_building, so objects are complete before any Awake
    /// runs.
    /// </summary>
    public class Object
    {
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Copy(original, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Copy(original, position, rotation);
        }

        public static void Destroy(Object obj) { Engine.s_toDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        /// <summary>
        /// A GameObject type finds nothing here, because only components are searched; Unity
        /// returns the active GameObjects for it.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.m_components).Where(type.IsInstanceOfType).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_asset;

        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.s_objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool InScene
        {
            get { return !m_destroyed && !m_asset && (transform.parent == null || transform.parent.gameObject.InScene); }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            m_components.Add(component);
        }

        public void SetActive(bool value)
        {
            if (m_active != value)
            {
                m_active = value;
                Engine.SyncTree(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            Engine.Sync(component);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return m_components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }

        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>
        /// A method name that no script has is ignored silently here, whereas Unity's SendMessage
        /// by default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in m_components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }

        /// <summary>
        /// Only exact names match here; Unity treats a name that contains '/' as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Engine.Sync(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_on;
        internal bool m_started;

        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, methodName, time, () => Engine.Call(this, methodName));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.s_scheduled.RemoveAll(s => ReferenceEquals(s.owner, this) && s.name == methodName);
        }

        /// <summary>
        /// Here a coroutine runs until its object is destroyed, whereas Unity also stops it when
        /// the object is deactivated. Anything yielded except an unfinished WWW resumes on the next
        /// frame, so a WaitForSeconds does not wait out its time as it does in Unity.
        /// StartCoroutine also returns nothing here, unlike Unity's.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { new Engine.Routine(this, routine).Next(); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition; }
            set { localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        // A copy, so the loop stays safe while children are destroyed or moved.
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                SetParent(value);
                position = worldPosition;
                rotation = worldRotation;
                Engine.SyncTree(gameObject);
            }
        }

        internal void SetParent(Transform parent)
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Always a fixed 1/30 here, whereas Unity reports the measured time of each frame.
        /// </summary>
        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// The host's side: scenes, assets, frames, and the bookkeeping behind the engine's messages.
    /// </summary>
    public static class Engine
    {
        public const float DeltaTime = 1f / 30;
        public static int Frame { get; private set; }
        public static bool IsQuit { get; private set; }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        internal static readonly List<Scheduled> s_scheduled = new List<Scheduled>();
        static readonly List<Routine> s_routines = new List<Routine>();
        internal static readonly Dictionary<int, Action> s_scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int s_pendingScene = -1;
        static bool s_building;

        public static void RegisterScene(int index, Action build) { s_scenes[index] = build; }

        /// <summary>Marks an object as an asset (a prefab): it is not in the scene and gets no messages.</summary>
        public static GameObject MarkAsset(GameObject go)
        {
            go.m_asset = true;
            return go;
        }

        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go) MarkAsset(go);
            s_resources[path] = asset;
        }

        /// <summary>Builds objects whole, then runs Awake and OnEnable on them in the order built.</summary>
        public static void Build(Action build)
        {
            s_building = true;
            try { build(); }
            finally { s_building = false; }
            foreach (var go in s_objects.ToArray())
            {
                foreach (var component in go.m_components.ToArray()) Sync(component);
            }
        }

        public static void LoadScene(int index)
        {
            foreach (var go in SceneObjects().Where(go => go.transform.parent == null).ToArray()) DestroyNow(go);
            Build(s_scenes[index]);
            Debug.Log("[Engine] scene " + index + " loaded");
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !IsQuit; i++)
            {
                if (s_pendingScene >= 0)
                {
                    var index = s_pendingScene;
                    s_pendingScene = -1;
                    LoadScene(index);
                }
                var behaviours = SceneObjects().SelectMany(go => go.m_components.OfType<MonoBehaviour>()).ToArray();
                foreach (var b in behaviours.Where(b => b.m_on && !b.m_started))
                {
                    b.m_started = true;
                    Call(b, "Start");
                }
                // Only Start and Update are sent here; FixedUpdate and LateUpdate, which Unity
                // also calls each frame, are never called.
                foreach (var b in behaviours.Where(b => b.m_on && b.m_started)) Call(b, "Update");
                foreach (var s in s_scheduled.ToArray())
                {
                    if (Time.time >= s.due - 1e-4f && s_scheduled.Remove(s) && !s.owner.m_destroyed) s.action();
                }
                foreach (var r in s_routines.ToArray())
                {
                    if (r.frame < Frame && !(r.wait is WWW www && !www.isDone)) r.Next();
                }
                var toDestroy = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (var obj in toDestroy) DestroyNow(obj);
                Frame++;
                Time.time += DeltaTime;
            }
        }

        /// <summary>Application.Quit: OnDestroy everywhere, prefs written.</summary>
        public static void Quit()
        {
            foreach (var go in SceneObjects().Where(go => go.transform.parent == null).ToArray()) DestroyNow(go);
            PlayerPrefs.Save();
            IsQuit = true;
        }

        /// <summary>Starts over with no objects, scenes or assets, at time 0.</summary>
        public static void Reset()
        {
            foreach (var go in s_objects)
            {
                go.m_destroyed = true;
                go.m_components.ForEach(c => c.m_destroyed = true);
            }
            s_objects.Clear();
            s_toDestroy.Clear();
            s_scheduled.Clear();
            s_routines.Clear();
            s_scenes.Clear();
            s_resources.Clear();
            s_pendingScene = -1;
            Frame = 0;
            Time.time = 0;
            IsQuit = false;
        }

        public static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(go => go.InScene).ToArray(); }

        /// <summary>Brings a script's Awake, OnEnable and OnDisable up to date with its object's state.</summary>
        internal static void Sync(Component component)
        {
            var b = component as MonoBehaviour;
            if (ReferenceEquals(b, null) || s_building || !b.gameObject.InScene) return;
            if (b.gameObject.activeInHierarchy && !b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake");
            }
            bool on = b.gameObject.activeInHierarchy && b.enabled && !b.m_destroyed;
            if (on != b.m_on)
            {
                b.m_on = on;
                Call(b, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var component in go.m_components.ToArray()) Sync(component);
            foreach (Transform child in go.transform) SyncTree(child.gameObject);
        }

        /// <summary>Calls a script's method by name, private ones too, as Unity's messages do.</summary>
        internal static void Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo method;
            var key = (b.GetType(), name + (arg == null ? "" : "(arg)"));
            if (!s_methods.TryGetValue(key, out method))
            {
                // Of overloads, the one that takes the argument given, or none.
                for (var type = b.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
                }
                s_methods[key] = method;
            }
            if (method == null) return;
            try
            {
                // The return value is dropped, so a Start or other message written as an
                // IEnumerator never runs its body here, whereas Unity runs such a Start as a
                // coroutine.
                method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + b.GetType().Name + "." + name + ": " + e.InnerException);
            }
        }

        internal static void Schedule(Component owner, string name, float delay, Action action)
        {
            s_scheduled.Add(new Scheduled { owner = owner, name = name, due = Time.time + delay, action = action });
        }

        internal class Scheduled
        {
            public Component owner;
            public string name;
            public float due;
            public Action action;
        }

        internal class Routine
        {
            readonly MonoBehaviour m_owner;
            readonly IEnumerator m_routine;
            public object wait;
            public int frame;

            public Routine(MonoBehaviour owner, IEnumerator routine)
            {
                m_owner = owner;
                m_routine = routine;
                s_routines.Add(this);
            }

            public void Next()
            {
                try
                {
                    if (!m_owner.m_destroyed && m_routine.MoveNext())
                    {
                        wait = m_routine.Current;
                        frame = Frame;
                        return;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception in coroutine of " + m_owner.GetType().Name + ": " + e);
                }
                s_routines.Remove(this);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            }
            var components = go != null ? go.m_components.ToArray() : obj is Component c ? new[] { c } : new Component[0];
            // Every script is disabled before any component goes, as in Unity.
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.m_on))
            {
                b.m_on = false;
                Call(b, "OnDisable");
            }
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.m_awoken)) Call(b, "OnDestroy");
            foreach (var component in components)
            {
                component.m_destroyed = true;
                if (!(component is Transform)) component.gameObject.m_components.Remove(component);
            }
            if (go != null)
            {
                go.transform.SetParent(null);
                s_objects.Remove(go);
            }
            obj.m_destroyed = true;
        }

        /// <summary>Instantiate: copies the object, its children and components; references inside
        /// the copied hierarchy point at the copies.</summary>
        internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool building = s_building;
            s_building = true;
            var copy = Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            s_building = building;
            SyncTree(copy);
            return map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, isStatic = source.isStatic };
            copy.m_active = source.m_active;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.m_components.Where(c => !(c is Transform)))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(componentCopy);
                map[component] = componentCopy;
            }
            foreach (Transform child in source.transform) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        // Public and [SerializeField] fields are copied, as Unity serializes them; others keep their
        // initial values.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour behaviour) ((Behaviour)to).m_enabled = behaviour.m_enabled;
            for (var type = from.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields marked NonSerialized are copied here too, though Unity skips
                    // them.
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(to, MapValue(field.GetValue(from), map));
                    }
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object obj) return map.TryGetValue(obj, out mapped) ? mapped : value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Other references, such as instances of serializable classes or dictionaries, end up
            // shared between the original and the copy here; Unity gives the copy its own
            // instances of serialized classes and does not copy dictionaries.
            return value;
        }
    }
}
