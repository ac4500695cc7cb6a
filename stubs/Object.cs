// Stand-in for the Unity engine's object model: Object (lifetime, Unity's null comparison,
// Instantiate), GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj) Host.destroyQueue.Add(obj);
        }

        /// <summary>
        /// This does nothing here. Unity keeps the object alive when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType<Component>().FirstOrDefault(type.IsInstanceOfType);

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Host.components.OfType<T>().Where(c => c && c.gameObject.activeInHierarchy).ToArray();

        /// <summary>
        /// Copies the object's GameObject with its children and components. A field or array element
        /// that points into the copied hierarchy points at the copy; Awake of an active copy runs here.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(null, copies);
            copy.name = source.name + "(Clone)";
            foreach (Object made in copies.Values.ToList())
            {
                if (made is Component) Remap(made, copies);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Wake(copy);
            return (T)copies[original];
        }

        static void Remap(object target, Dictionary<Object, Object> copies)
        {
            for (Type type = target.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(AllFields))
                {
                    field.SetValue(target, Copied(field.GetValue(target), copies));
                }
            }
        }

        static object Copied(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case Object obj:
                    return copies.TryGetValue(obj, out Object copy) ? copy : obj;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < newArray.Length; i++) newArray.SetValue(Copied(newArray.GetValue(i), copies), i);
                    return newArray;
                default:
                    return value;
            }
        }

        internal Object CloneObject()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            copy.destroyed = false;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        GameObject() { }

        /// <summary>Give typeof(RectTransform) for a UI object; other types are added as components.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only Awake runs on activation here, and no OnEnable or OnDisable is sent. Unity
            // sends them when an object or a newly added component becomes active or inactive.
            active = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Private constructors are used too; null List and array fields that Unity would serialize
        /// are set empty, as Unity's serializer does.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(AllFields))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    bool list = field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                    if (serialized && field.GetValue(component) == null && (field.FieldType.IsArray || list))
                    {
                        field.SetValue(component, list ? Activator.CreateInstance(field.FieldType) : Array.CreateInstance(field.FieldType.GetElementType(), 0));
                    }
                }
            }
            Attach(component);
            Host.Wake(this);
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Host.components.Add(component);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Only active objects count, as with Unity's default.</summary>
        public T[] GetComponentsInChildren<T>() => !activeInHierarchy ? new T[0] :
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject { name = name, tag = tag, active = active };
            copies[this] = copy;
            foreach (Component component in components)
            {
                Component made = component.CloneFor(copy);
                copies[component] = made;
                copy.components.Add(made);
                Host.components.Add(made);
                if (made is Transform t) copy.transform = t;
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in transform.children) child.gameObject.CloneTree(copy.transform, copies);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        /// <summary>
        /// Only the getter is overridden, so setting name on a component stores it on the component
        /// and leaves the GameObject's name unchanged. In Unity a component and its GameObject
        /// share one name.
        /// </summary>
        public override string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)CloneObject();
            copy.gameObject = owner;
            copy.awoken = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs at once to the first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because " + name + " is inactive");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Host.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Host.Method(GetType(), methodName).Invoke(this, null));

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneFor(owner);
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent => parentTransform;
        public Transform GetChild(int index) => children[index];

        /// <summary>The parent's position plus localPosition.</summary>
        public Vector3 position
        {
            // Parent rotation and scale are ignored here: the world position is just the sum of
            // local positions up the chain, and rotation is this transform's own, not combined
            // with its parents'. Unity applies each parent's rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
            Host.Wake(gameObject);
        }

        /// <summary>Moves in local space.</summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
