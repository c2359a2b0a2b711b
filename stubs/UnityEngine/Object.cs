// Stand-in for the Unity 4 engine (UnityEngine): objects, components and their messages, written
// from what the game's scripts call. A plain replacement: no rendering; the host in example/ drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>
        /// Equals compares references only. Unity's Object.Equals, like == here, also treats a
        /// destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object o)
        {
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return id;
        }

        /// <summary>
        /// Gives the name alone. Unity's Object.ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public static Object Instantiate(Object original)
        {
            Transform t = Engine.RootOf(original);
            return Instantiate(original, t.position, t.rotation);
        }

        /// <summary>
        /// Clones the whole object tree with its components, copying their serialized fields and
        /// pointing references inside the tree at the copies; the clone wakes when it is active.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var created = new List<GameObject>();
            GameObject copy = Engine.CloneTree(source, null, map, created);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    Engine.CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!Engine.building)
                foreach (GameObject go in created)
                    if (go.activeInHierarchy)
                        Engine.Wake(go, false);
            return original is Component ? map[original] : copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj)
                Engine.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            Engine.RootOf(obj).gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        internal bool active = true;
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return active && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy && !Engine.building)
                Engine.Wake(this, true);
            else if (was && !activeInHierarchy)
                Engine.Disable(this);
        }

        void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds what RequireComponent asks for first, gives the serializer's empty values to null
        /// strings, arrays and lists, and wakes the component now when the object is active.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null)
                    AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.InitSerialized(c);
            Attach(c);
            if (activeInHierarchy && !Engine.building && c is MonoBehaviour)
                Engine.WakeBehaviour((MonoBehaviour)c);
            return c;
        }

        internal Component AddCopy(Component c)
        {
            Attach(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.destroyed).ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var found = new List<T>();
            Collect(found, includeInactive, true);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive, bool top) where T : Component
        {
            if (!top && !includeInactive && !active)
                return;
            foreach (Component c in components)
                if (c is T && !c.destroyed)
                    found.Add((T)c);
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found, includeInactive, false);
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        /// <summary>
        /// Every primitive here gets a Renderer with the default material and a BoxCollider,
        /// whatever its type. Unity gives a primitive a MeshFilter, a MeshRenderer and a collider
        /// that fits its shape, such as a SphereCollider for a sphere.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<Renderer>().sharedMaterial = Material.Default;
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }

        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public Renderer renderer { get { return owner.renderer; } }
        public AudioSource audio { get { return owner.audio; } }
        public Light light { get { return owner.light; } }
        public Collider collider { get { return owner.collider; } }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && owner.activeInHierarchy)
                    mb.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        static MethodInfo Find(Type type, string message)
        {
            Dictionary<string, MethodInfo> table;
            if (!messages.TryGetValue(type, out table))
                messages[type] = table = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!table.TryGetValue(message, out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                table[message] = m;
            }
            return m;
        }

        internal bool Has(string message)
        {
            return Find(GetType(), message) != null;
        }

        /// <summary>
        /// Calls the message on the class or its bases, private ones included, with the argument
        /// when the method takes one; an exception is logged and the frame goes on, as in Unity.
        /// </summary>
        internal void Send(string message, object arg = null)
        {
            MethodInfo m = Find(GetType(), message);
            if (m == null)
                return;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
