// Stand-in for the Unity engine's object model (UnityEngine): objects, components, game objects, transforms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity objects in memory: a destroyed flag makes an object compare equal to null, a
    /// game object keeps its components in a list with the Transform first, and creation, cloning,
    /// destruction and activation are handed to Engine.
    /// </summary>
    public class Object
    {
        static int nextId;

        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject is passed on; any other Object reaches Engine.Clone as null,
            // whereas Unity also copies a component and returns the copy's component.
            return Engine.Clone(original as GameObject) as T;
        }

        /// <summary>
        /// The object goes at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Any other Object, such as a component, is passed on as null; Unity can destroy a
            // single component.
            Engine.Destroy(obj as GameObject);
        }

        /// <summary>
        /// A component throws InvalidCastException here; Unity applies this to the component's game
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return id;
        }

        /// <summary>
        /// Unity adds the type name in brackets after the name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return go.tag == tag;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        // Awake has run; OnEnable has run with no OnDisable since; Start has run.
        internal bool awoken, live, started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // A prefab asset built by the host, not in any scene; a root kept across scene loads.
        internal bool asset, keep;
        private bool active = true;

        public string tag = "Untagged";

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            components.Add(new Transform { go = this });
            Engine.Register(this);
        }

        /// <summary>
        /// Host-only: adds the components at once; a RectTransform replaces the Transform.
        /// </summary>
        public GameObject(string name, params Type[] types) : this(name)
        {
            foreach (var type in types)
            {
                Attach(type);
            }
            Engine.Wake(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } internal set { active = value; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            Engine.SetActive(this, value);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(typeof(T));
            Engine.Wake(this);
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.go = this;
            Engine.FillSerializedArrays(component);
            if (component is Transform)
            {
                components[0] = component;
            }
            else
            {
                components.Add(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        /// <summary>
        /// Searches this object, then its children depth first, inactive ones too.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>
        /// Inactive children are included; Unity's overloads without includeInactive skip them.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            foreach (var c in components)
            {
                if (c is T t) found.Add(t);
            }
            foreach (var child in transform.children)
            {
                child.go.Collect(found);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        /// <summary>
        /// The parent's world position plus the local position; there is no rotation or scale.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform is null ? m_LocalPosition : parentTransform.position + m_LocalPosition; }
            set { m_LocalPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Follows a path of child names such as "a/b/c"; null when a step is missing.
        /// </summary>
        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
            {
                found = found.children.Find(c => c.name == part);
                if (found is null) return null;
            }
            return found;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_SizeDelta;

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>
        /// Just the local x and y here; in Unity it is measured from the anchors and pivot, which
        /// this stub lacks.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is dropped, so data saved under it is not mapped onto the field as in
        /// Unity.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
