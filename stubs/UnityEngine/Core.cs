// A plain stand-in for the Unity engine, not the engine: objects, components and the transform
// hierarchy, with Unity's names and meanings, so that the scripts run here as in a 2D scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // Copies the original's object with its children and components under parent, keeping its
        // local position, rotation and scale. Fields that point into the copied hierarchy, lists
        // included, point at the copies.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            Collect(source, copies);
            foreach (Object copy in copies.Values)
            {
                Remap(copy, copies);
                if (copy is GameObject go)
                    Engine.scene.Add(go);
                if (copy is MonoBehaviour mb)
                    mb.awoken = mb.started = false;
            }
            GameObject made = (GameObject)copies[source];
            made.transform.SetParent(parent);
            Engine.Awaken(copies.Values.OfType<MonoBehaviour>());
            return (T)copies[original];
        }

        static void Collect(GameObject go, Dictionary<Object, Object> copies)
        {
            copies[go] = (Object)go.MemberwiseClone();
            foreach (Component c in go.components)
                copies[c] = (Object)c.MemberwiseClone();
            foreach (Transform child in go.transform)
                Collect(child.gameObject, copies);
        }

        static void Remap(Object copy, Dictionary<Object, Object> copies)
        {
            for (Type t = copy.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(copy);
                    if (value is IList list && !(value is Array))
                    {
                        IList fresh = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list)
                            fresh.Add(item is Object o && copies.ContainsKey(o) ? copies[o] : item);
                        f.SetValue(copy, fresh);
                    }
                    else if (value is Object o && copies.ContainsKey(o))
                        f.SetValue(copy, copies[o]);
                }
            }
        }

        // Removes the object and its children at the end of the frame, or after the delay.
        public static void Destroy(Object obj, float t = 0)
        {
            // Only GameObjects are queued; destroying a component does nothing in this stub,
            // unlike Unity, which removes the component.
            if (obj is GameObject go)
                Engine.doomed.Add((go, Time.time + t));
        }

        // There is one scene, so nothing is unloaded.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag in this stub, where Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        bool active = true;
        internal List<Component> components = new List<Component>();

        // A RectTransform among the types becomes the transform.
        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            Type transformType = types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            foreach (Type t in types.Where(t => t != typeof(RectTransform)).Prepend(transformType))
                AddComponent(t);
            Engine.scene.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
            // scripts.
            active = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // No Awake runs here, unlike Unity, which calls it at once when the component is added
            // to an active object.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default, which skips inactive
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        List<Transform> children = new List<Transform>();

        // Keeps the world position and rotation, as `transform.parent = x` does in Unity.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParent(value);
                position = p;
                rotation = r;
            }
        }

        // Keeps the local values.
        internal void SetParent(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Scale(parent.lossyScale, localPosition, false);
            set => localPosition = parent == null ? value : Scale(parent.lossyScale, Quaternion.Inverse(parent.rotation) * (value - parent.position), true);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Scale(parent.lossyScale, localScale, false);
        public int childCount => children.Count;

        static Vector3 Scale(Vector3 s, Vector3 v, bool divide)
        {
            Func<float, float, float> f = (a, b) => !divide ? a * b : a == 0 ? 0 : b / a;
            return new Vector3(f(s.x, v.x), f(s.y, v.y), f(s.z, v.z));
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public Transform GetChild(int index) => children[index];

        // Over a copy, so that the loop may change the children.
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
