// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): plain C# objects stepped by UnityEngine.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        readonly int m_Id = ++s_NextId;
        string m_Name = string.Empty;
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>Destroyed at the end of the frame, after OnDestroy.</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.s_PendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            // Any object that is not a GameObject is returned itself, uncopied, while Unity's
            // Instantiate clones the object, and for a component clones its whole GameObject and
            // returns the copy's component.
            if (go == null) return original;
            GameObject copy = go.Clone(null);
            copy.name = go.name + "(Clone)";
            copy.WakeTree();
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            m_IsAsset = isAsset;
            m_Components.Add(new Transform { m_GameObject = this });
            if (!isAsset) Engine.s_Objects.Add(this);
        }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag has not been
        /// defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)m_Components[0]; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            m_ActiveSelf = value;
            if (value) WakeTree();
        }

        /// <summary>Awakes every component of this object and its children that has not woken yet.</summary>
        internal void WakeTree()
        {
            if (!activeInHierarchy || m_IsAsset) return;
            foreach (Component c in m_Components.ToArray())
                Engine.Wake(c);
            foreach (Transform child in transform.m_Children.ToArray())
                child.gameObject.WakeTree();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c;
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                // A UI object's transform is its RectTransform.
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is UI.Graphic || c is EventSystems.UIBehaviour) ReplaceTransform(transform is RectTransform ? null : new RectTransform());
            if (activeInHierarchy && !m_IsAsset) Engine.Wake(c);
            return c;
        }

        void ReplaceTransform(Transform t)
        {
            if (t == null) return;
            Transform old = transform;
            t.m_GameObject = this;
            t.CopyFrom(old);
            m_Components[0] = t;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray(); }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.s_Objects.FirstOrDefault(o => !o.m_Destroyed && o.activeInHierarchy && o.tag == tag);
        }

        public static GameObject Find(string name)
        {
            return Engine.s_Objects.FirstOrDefault(o => !o.m_Destroyed && o.activeInHierarchy && o.name == name);
        }

        /// <summary>Calls the method of that name, whatever its access, on every component that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is Behaviour) found |= Engine.Call(c, methodName, value);
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, m_ActiveSelf = m_ActiveSelf };
            if (transform is RectTransform r)
            {
                copy.ReplaceTransform(new RectTransform());
                ((RectTransform)copy.transform).sizeDelta = r.sizeDelta;
            }
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            foreach (Component c in m_Components.Skip(1))
            {
                Component cc = c.CloneComponent();
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
            }
            foreach (Transform child in transform.m_Children)
                child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

        internal virtual Component CloneComponent()
        {
            // MemberwiseClone shares every reference field, such as lists and arrays, with the
            // original and copies private non-serialized fields too, while Unity's Instantiate
            // gives serialized fields their own copies.
            Component c = (Component)MemberwiseClone();
            c.m_Awoken = c.m_Started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 position
        {
            // World position is only the sum of the local positions up the parent chain, so parent
            // scale and rotation are ignored, unlike Unity, which applies both.
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        /// <summary>
        /// Only the parent link changes, so localPosition stays and the world position moves with
        /// the new parent, while Unity's SetParent(parent) keeps the world position by default.
        /// </summary>
        public void SetParent(Transform value)
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = value;
            if (value != null) value.m_Children.Add(this);
        }

        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        /// <summary>Finds a descendant by a path of names such as "a/b".</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }

        internal virtual void CopyFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            localScale = other.localScale;
            m_Parent = other.m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(other)] = this;
            m_Children.AddRange(other.m_Children);
            foreach (Transform c in m_Children) c.m_Parent = this;
            other.m_Children.Clear();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored in this stub, so AddComponent never adds the required component,
        /// while Unity adds it when the marked component is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

// Namespaces the scripts name in a using directive and take nothing from.
namespace UnityEngine.Events { internal static class Namespace { } }
namespace UnityEngine.Assertions { internal static class Namespace { } }
