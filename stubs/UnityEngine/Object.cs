// Stand-in for the Unity engine (not rebuilt): objects, the GameObject tree and components,
// with only the members the project's code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>A deep copy of a GameObject with its children and components; other objects are returned as they are.</summary>
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            if (go == null)
            {
                Component comp = original as Component;
                return comp != null ? ((GameObject)Instantiate(comp.gameObject)).GetComponent(comp.GetType()) : original;
            }
            // Keeps the original's name, whereas Unity appends "(Clone)" to it.
            GameObject copy = go.Clone(null);
            Dictionary<GameObject, GameObject> twins = new Dictionary<GameObject, GameObject>();
            Pair(go.transform, copy.transform, twins);
            // A component's list of GameObjects below the original names their copies, as in Unity.
            foreach (GameObject twin in twins.Values)
            {
                foreach (Component comp in twin.components)
                {
                    // Only public fields holding a List<GameObject> are remapped to the copies,
                    // whereas Unity also remaps single GameObject and Component references into
                    // the copied tree.
                    foreach (FieldInfo field in comp.GetType().GetFields())
                    {
                        if (field.GetValue(comp) is List<GameObject> list)
                        {
                            field.SetValue(comp, list.ConvertAll(o => o != null && twins.ContainsKey(o) ? twins[o] : o));
                        }
                    }
                }
            }
            return copy;
        }

        private static void Pair(Transform original, Transform copy, Dictionary<GameObject, GameObject> twins)
        {
            twins[original.gameObject] = copy.gameObject;
            for (int i = 0; i < original.childCount; i++)
            {
                Pair(original.GetChild(i), copy.GetChild(i), twins);
            }
        }

        /// <summary>
        /// Destruction takes effect at once and calls no OnDestroy, whereas Unity destroys at the
        /// end of the frame and calls OnDestroy. Other objects, which Unity would destroy, are left
        /// as they are.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.transform.parent = null;
                PlayerLoop.roots.Remove(go);
                go.MarkDestroyed();
            }
            else if (obj is Component)
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
                obj.destroyed = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            PlayerLoop.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public int layer { get; set; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public Component AddComponent(Type type)
        {
            Component comp = (Component)Activator.CreateInstance(type);
            comp.gameObject = this;
            components.Add(comp);
            // Awake runs even when the GameObject is inactive, whereas Unity waits until it is
            // first active.
            PlayerLoop.Awake(comp);
            return comp;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>() where T : class
        {
            return GetComponent(typeof(T)) as T;
        }

        /// <summary>
        /// Inactive children are searched too, whereas Unity's overload without includeInactive
        /// skips them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>Calls the named method, with no argument or with the one value given, on every MonoBehaviour of this GameObject.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component comp in components.ToArray())
            {
                MethodInfo method = comp.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, value == null ? Type.EmptyTypes : new Type[] { value.GetType() }, null);
                if (comp is MonoBehaviour && method != null)
                {
                    method.Invoke(comp, value == null ? null : new object[] { value });
                }
            }
        }

        /// <summary>Finds a GameObject by its path from a root, such as "UIRoot/LoginView/btn_enter".</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new char[] { '/' }, 2);
            GameObject root = PlayerLoop.roots.Find(go => go.name == parts[0]);
            if (root == null || parts.Length == 1)
            {
                return root;
            }
            Transform child = root.transform.Find(parts[1]);
            return child == null ? null : child.gameObject;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.layer = layer;
            copy.transform.CopyPlacement(transform);
            copy.transform.parent = parent;
            foreach (Component comp in components)
            {
                if (!(comp is Transform))
                {
                    copy.components.Add(comp.CloneFor(copy));
                }
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Clone(copy.transform);
            }
            return copy;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component comp in components)
            {
                comp.destroyed = true;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return gameObject.GetComponentInChildren<T>();
        }

        /// <summary>A member-wise copy whose lists are copied too, so the copy's handlers are its own.</summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is IList list && field.FieldType.IsGenericType && !field.IsInitOnly)
                    {
                        field.SetValue(copy, Activator.CreateInstance(field.FieldType, list));
                    }
                }
            }
            PlayerLoop.Awake(copy);
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation { get; set; }

        /// <summary>
        /// Positions are only summed, and the parent's rotation and scale are ignored, whereas
        /// Unity applies them.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            // The local position is kept, so the world position changes with the new parent,
            // whereas Unity's parent setter keeps the world position.
            set
            {
                if (value == parentTransform)
                {
                    return;
                }
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                else
                {
                    PlayerLoop.roots.Remove(gameObject);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                else if (!destroyed)
                {
                    PlayerLoop.roots.Add(gameObject);
                }
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Finds a descendant by a path of child names, such as "left/grid/0".</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal void CopyPlacement(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }

        internal override Component CloneFor(GameObject owner)
        {
            return owner.transform;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// The coroutine starts even on an inactive GameObject, where Unity refuses to start it and
        /// logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CloneFor(owner);
            copy.started = false;
            return copy;
        }
    }
}
