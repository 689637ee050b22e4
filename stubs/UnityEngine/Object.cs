// Stand-in for Unity's UnityEngine: objects, components and transforms, with the members the mod
// calls, doing what Unity does with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object equals null.
        static bool Dead(Object obj) => (object)obj == null || obj.destroyed;

        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        // Takes effect after the frame's updates.
        public static void Destroy(GameObject obj) => Engine.Destroyed.Add(obj);

        // Copies a prefab with its children and components, field values copied, into the scene, active.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = Copy(original, parent);
            // The copy is always active here, unlike Unity, where a clone of an inactive original
            // stays inactive.
            copy.SetActive(true);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            // The root copy keeps the original's name, whereas Unity names a clone with "(Clone)"
            // appended.
            GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component component in original.components.Skip(1))
            {
                Component added = copy.AddComponent(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(Engine.Members | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        // Every field is assigned as is, private ones included. References into
                        // the original's hierarchy keep pointing at the original, and arrays are
                        // shared, whereas Unity redirects such references to the copies.
                        field.SetValue(added, field.GetValue(component));
                    }
                }
            }
            original.transform.children.ForEach(child => Copy(child.gameObject, copy.transform));
            return copy;
        }

        // The components of the type on active scene objects, newest object first, in an array of that type.
        public static Object[] FindObjectsOfType(Type type)
        {
            // Newest object first is this stub's own order; Unity promises no order for
            // FindObjectsOfType.
            Component[] found = Engine.Objects.Where(o => o.activeInHierarchy).Reverse()
                .SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined is
        /// assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            Engine.Objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            // As Unity's serializer does, public strings and arrays start empty, not null.
            foreach (var field in type.GetFields().Where(f => f.GetValue(component) == null))
            {
                field.SetValue(component, field.FieldType == typeof(string) ? "" : field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : null);
            }
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // These include this object; depth first, active objects only.
        public T[] GetComponentsInChildren<T>() => Tree().OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => Tree().OfType<T>().FirstOrDefault();

        IEnumerable<Component> Tree() => (activeInHierarchy ? components : new List<Component>())
            .Concat(transform.children.SelectMany(child => child.gameObject.Tree()));

        /// <summary>
        /// Names are matched whole, so a path containing '/' finds nothing, unlike Unity's Find.
        /// Among several matches the newest wins.
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.LastOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject FindWithTag(string tag) => Engine.Objects.LastOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    // Position and rotation are world values composed from the parents; the local ones are relative to
    // the parent. Enumerating a transform gives its children.
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        // Only as Unity's SetParent(parent, false): the local values stay.
        public void SetParent(Transform value, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
