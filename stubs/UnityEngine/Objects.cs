// Stands in for Unity's object model: Object, GameObject, Component, Behaviour and Transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)EngineLoop.Clone(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)EngineLoop.Clone(original, t => { t.position = position; t.rotation = rotation; });

        /// <summary>
        /// Destroys at once, as DestroyImmediate would; Unity's Destroy waits until after the
        /// current frame's update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c && !c.destroyed)
                c.gameObject.Remove(c);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            // Marks the root of the tree; Unity accepts only root objects and warns and does
            // nothing for others.
            go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type) =>
            EngineLoop.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true, keep;

        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            EngineLoop.Objects.Add(this);
        }

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Finds an active object by name, as Unity's GameObject.Find does for a plain name.</summary>
        public static GameObject Find(string name) => EngineLoop.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value)
                return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was != activeInHierarchy && !EngineLoop.Building)
                Activate(!was);
        }

        /// <summary>Runs Awake, OnEnable or OnDisable down the tree when its activity in the hierarchy changes.</summary>
        internal void Activate(bool on)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed)
                {
                    if (on) b.Wake(); else b.Sleep();
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.Activate(on);
            }
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b)
                EngineLoop.Behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform, as in Unity.
                t.localPosition = transform.localPosition;
                t._parent = transform._parent;
                t._parent?.children.Insert(t._parent.children.IndexOf(transform), t);
                t._parent?.children.Remove(transform);
                foreach (Transform child in transform.children)
                    child._parent = t;
                t.children.AddRange(transform.children);
                components.Remove(transform);
                transform = t;
            }
            Attach(c);
            if (c is Behaviour b && activeInHierarchy && !EngineLoop.Building)
                b.Wake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

        /// <summary>
        /// Includes inactive children, unlike Unity, whose default call leaves inactive objects
        /// out.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        internal void Remove(Component c)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (activeInHierarchy) b.Sleep();
                b.Call("OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            if (activeInHierarchy)
                Activate(false);
            DestroyTree();
            transform.parent?.children.Remove(transform);
        }

        void DestroyTree()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && b.awoken)
                    b.Call("OnDestroy");
                c.destroyed = true;
            }
            destroyed = true;
            EngineLoop.Objects.Remove(this);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get => owner; internal set => owner = value; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public Component[] GetComponents(Type type) => gameObject.GetComponents(type);

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        [NonSerialized] internal bool awoken, started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Call(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && !destroyed && gameObject.activeInHierarchy;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (_enabled && !destroyed)
                Call("OnEnable");
        }

        internal void Sleep()
        {
            if (awoken && _enabled)
                Call("OnDisable");
            if (this is MonoBehaviour m)
                EngineLoop.StopCoroutines(m);
        }

        internal object Call(string method, params object[] args) => EngineLoop.Call(this, method, args);
    }

    public enum Space { World, Self }

    /// <summary>Positions add up along the parents; rotation is kept as Euler angles and scale does not reach the children.</summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 _eulerAngles;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Vector3 eulerAngles
        {
            get => _eulerAngles;
            set => _eulerAngles = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360));
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(_eulerAngles);
            set => eulerAngles = value.eulerAngles;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
                position = world;
            if (was != gameObject.activeInHierarchy && !EngineLoop.Building)
                gameObject.Activate(!was);
        }

        /// <summary>
        /// relativeTo is ignored and the translation is always in world space; Unity's default
        /// Space.Self moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += translation;

        public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
