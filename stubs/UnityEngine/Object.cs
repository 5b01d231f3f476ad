// Stand-in for the Unity engine, not the engine itself: objects, components and Instantiate, with
// the few "host" members that the example and the tests use to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public override string ToString()
        {
            return name;
        }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.destroyed;
            bool bIsNull = b is null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies the hierarchy of a GameObject, or of a component's object: every component is a
        /// new instance with its public fields copied, references into the hierarchy pointing at
        /// the copy. The copy's components wake at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
            }

            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, copies);
            copy.name = source.name + "(Clone)";
            foreach (var pair in copies)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, (Component)pair.Value, copies);
                }
            }
            Scene.WakeAll(copy);
            return (T)copies[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.activeSelf = source.activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    Component newComponent = (Component)Activator.CreateInstance(component.GetType());
                    newComponent.gameObject = copy;
                    copy.components.Add(newComponent);
                    copies[component] = newComponent;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.Attach(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> copies)
        {
            // Only public fields are copied, and each value is assigned as is, so a List or other
            // collection ends up shared by the original and the copy. Unity copies through
            // serialization, which also takes private [SerializeField] fields and gives the copy
            // its own lists.
            foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(source);
                if (value is Object reference && copies.TryGetValue(reference, out Object mapped))
                {
                    value = mapped;
                }
                else if (value is Object[] array)
                {
                    var newArray = (Object[])array.Clone();
                    for (int i = 0; i < newArray.Length; i++)
                    {
                        if (newArray[i] is not null && copies.TryGetValue(newArray[i], out Object element))
                        {
                            newArray[i] = element;
                        }
                    }
                    value = newArray;
                }
                field.SetValue(copy, value);
            }
            if (source is Behaviour behaviour)
            {
                ((Behaviour)copy).enabled = behaviour.enabled;
            }
        }

        /// <summary>
        /// Takes effect at the end of the frame: a component is removed, an object goes with its
        /// children.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Scene.destroyQueue.Add(obj);
        }

        // Only one scene is ever loaded, so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;

        public GameObject(string name) : this(name, Resources.building)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!asset)
            {
                Scene.objects.Add(this);
            }
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return Scene.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Scene.WakeAll(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            // The engine hands a new script empty strings and arrays, never null.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(string) && field.GetValue(component) == null)
                {
                    field.SetValue(component, string.Empty);
                }
                else if (field.FieldType.IsArray && field.GetValue(component) == null)
                {
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
            }
            components.Add(component);
            Scene.Wake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// This object's component first, then those of its active children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // Unity returns a component only from an active GameObject; this stub returns the
            // object's own component even when that object is inactive.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null && child.gameObject.activeSelf)
                {
                    found = child.GetComponentInChildren<T>();
                }
            }
            return found;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain property here: setting it calls no OnEnable or OnDisable, as Unity
        /// would.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scene.StartCoroutine(this, routine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int lastFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
