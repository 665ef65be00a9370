// A stand-in for the Unity engine: scene objects, components and transforms, written from what the
// game's scripts call. Transforms hold world values; a child does not follow its parent's moves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Object
    {
        /// <summary>
        /// Copies the object with its children and components into the scene under parent. Public
        /// fields of plain values are copied; a field that points into the original points at the
        /// copy's own counterpart.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, copies);
            foreach (var pair in copies.Where(p => p.Key is Component))
            {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    if (value is Object reference)
                        field.SetValue(pair.Value, copies.TryGetValue(reference, out Object own) ? own : reference);
                    else if (field.FieldType.IsValueType || field.FieldType == typeof(string))
                        field.SetValue(pair.Value, value);
                }
            }
            copy.transform.SetParent(parent);
            if (copy.inScene)
                Engine.Awaken(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name, original.transform.GetType(), false);
            copy.activeSelf = original.activeSelf;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => c != original.transform))
                copies[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform);
            return copy;
        }

        /// <summary>
        /// The object and its children leave the scene at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
        }

        /// <summary>
        /// There is only one scene, so nothing is ever unloaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        public string name;
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        /// <summary>
        /// A new object is a root of the scene; a RectTransform among the components takes the
        /// place of the plain Transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
            : this(name, components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform), true)
        {
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        internal GameObject(string name, Type transformType, bool inScene)
        {
            this.name = name;
            transform = (Transform)AddComponent(transformType);
            if (inScene)
                Engine.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool inScene => transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.inScene;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A behaviour added to an object in the scene is awoken at once.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)AddComponent(typeof(T));
            if (component is MonoBehaviour behaviour && inScene)
                Engine.Call(behaviour, "Awake");
            return component;
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Finds an active object of the scene by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        private static long created;
        internal readonly long order = created++;
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles
        {
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        /// <summary>
        /// Without a parent the object becomes a root of the scene.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent != null)
                parent.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null)
                parent.children.Add(this);
            else
                Engine.roots.Add(gameObject);
        }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            var offset = new Vector3(x, y, z);
            position = position + (relativeTo == Space.World ? offset : rotation * offset);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class RectTransform : Transform
    {
    }
}
