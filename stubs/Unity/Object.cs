// Stand-in for Unity's UnityEngine objects, components and hierarchy. It is not Unity: a plain
// version written from what the game's scripts call, so that they build and run on the host's frame
// loop (Engine.cs).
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

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return !(a is null || a.destroyed) || !(b is null || b.destroyed) ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object target)
        {
            Engine.doomed.Add(target);
        }

        /// <summary>
        /// Only a GameObject is accepted here; a component fails the cast, whereas Unity also takes
        /// a component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here; a component fails the cast, unlike Unity,
            // which clones the component's GameObject and returns the matching component.
            var copy = GameObject.Copy((GameObject)(Object)original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copy = GameObject.Copy((GameObject)(Object)original, parent);
            Engine.Wake(copy);
            return (T)(Object)copy;
        }

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            return Engine.objects.Where(g => findObjectsInactive == FindObjectsInactive.Include || g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public enum FindObjectsInactive
    {
        Exclude,
        Include
    }

    public enum FindObjectsSortMode
    {
        None
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds first what [RequireComponent] names; a RectTransform takes the Transform's place.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!required.type.IsAbstract && !components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is RectTransform rect)
            {
                rect.TakePlaceOf(transform);
                components[0] = rect;
            }
            else
            {
                components.Add(component);
            }
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, params object[] value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(behaviour, methodName, value);
            }
        }

        // Copies the object with its children and components; references inside point into the copy.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                        {
                            field.SetValue(component, mapped);
                        }
                    }
                }
            }
            copy.transform.SetParent(parent, false);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            copy.components = original.components.Select(c => (Component)(map[c] = c.Clone())).ToList();
            foreach (var behaviour in copy.components.OfType<MonoBehaviour>())
            {
                behaviour.awoken = behaviour.started = false;
            }
            copy.transform.parentTransform = null;
            copy.transform.children = new List<Transform>();
            foreach (var child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // Self first, then the active children, depth first.
        public T GetComponentInChildren<T>()
        {
            if (!gameObject.activeInHierarchy)
            {
                return default;
            }
            var found = GetComponent<T>();
            foreach (var child in transform.children)
            {
                if (found == null)
                {
                    found = child.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects up the chain are searched too, whereas Unity's GetComponentInParent
            // skips them unless told to include them.
            for (var t = transform; !(t is null); t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so switching it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }
    }

    // Positions add up along the parents; rotation and scale are each object's own.
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Transform parent => parentTransform;

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        internal void TakePlaceOf(Transform old)
        {
            localPosition = old.localPosition;
            rotation = old.rotation;
            localScale = old.localScale;
            children = old.children;
            children.ForEach(c => c.parentTransform = this);
            parentTransform = old.parentTransform;
            if (!(parentTransform is null))
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, sizeDelta, anchoredPosition;
        /// <summary>
        /// Position is always (0, 0) and the size is sizeDelta alone; Unity's rect is offset by the
        /// pivot, and its size also spans the anchors.
        /// </summary>
        public Rect rect => new Rect(0f, 0f, sizeDelta.x, sizeDelta.y);
    }

    public static class Debug
    {
        public static void LogError(object message, Object context = null)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
