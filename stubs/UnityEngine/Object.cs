// Stand-in for UnityEngine's object model: objects, game objects with their components and
// hierarchy, the scene they live in, Instantiate (a copy of the whole tree) and Destroy (at the end
// of the frame, as in the engine). Prefabs are game objects that the host keeps out of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Enough of Unity's object model for the tests: a scene list of live game objects, component
    /// lists, a parent-child tree, Destroy deferred to EngineHost.EndFrame, and Instantiate by deep
    /// copy. Unlike Unity, Object has no overloaded ==, so a destroyed object does not compare
    /// equal to null. No lifecycle messages such as Awake or OnEnable are ever sent.
    /// </summary>
    public class Object
    {
        private string _name;
        internal bool _destroyed;
        internal static readonly List<Object> _pendingDestroy = new List<Object>();

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>
        /// Unlike Unity, every field of a copy is carried over, serialized or not, and delegates
        /// are dropped. The copy also keeps its name without a (Clone) suffix.
        /// </summary>
        public static T Instantiate<T>(T p_original, Transform p_parent) where T : Object
        {
            GameObject l_root = p_original as GameObject ?? ((Component)(Object)p_original).gameObject;
            var l_copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            CollectTree(l_root, l_copies);
            foreach (object l_copy in l_copies.Values.ToList())
                RemapFields(l_copy, l_copies);

            var l_rootCopy = (GameObject)l_copies[l_root];
            l_rootCopy._isPrefab = false;
            l_rootCopy.transform._parent = null;
            l_rootCopy.transform.SetParent(p_parent);
            foreach (GameObject l_gameObject in l_copies.Values.OfType<GameObject>())
                GameObject._live.Add(l_gameObject);
            return (T)l_copies[p_original];
        }

        public static void Destroy(Object p_object)
        {
            if (p_object == null || p_object._destroyed) return;
            p_object._destroyed = true;
            _pendingDestroy.Add(p_object);
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.InScene().SelectMany(p_gameObject => p_gameObject._components).OfType<T>().ToArray();

        private static void CollectTree(GameObject p_gameObject, Dictionary<object, object> p_copies)
        {
            p_copies[p_gameObject] = p_gameObject.MemberwiseClone();
            foreach (Component l_component in p_gameObject._components)
                p_copies[l_component] = l_component.MemberwiseClone();
            foreach (Transform l_child in p_gameObject.transform._children)
                CollectTree(l_child.gameObject, p_copies);
        }

        /// <summary>
        /// Points every field of a copy that refers inside the copied tree at the copy, and gives
        /// the copy its own lists and events.
        /// </summary>
        private static void RemapFields(object p_target, Dictionary<object, object> p_copies)
        {
            for (Type l_type = p_target.GetType(); l_type != null && l_type != typeof(object); l_type = l_type.BaseType)
            {
                foreach (FieldInfo l_field in l_type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (l_field.FieldType.IsPrimitive || l_field.FieldType.IsEnum) continue;
                    l_field.SetValue(p_target, CopyValue(l_field.GetValue(p_target), p_copies));
                }
            }
        }

        private static object CopyValue(object p_value, Dictionary<object, object> p_copies)
        {
            switch (p_value)
            {
                case null:
                case string:
                    return p_value;
                case Object l_object:
                    return p_copies.TryGetValue(l_object, out object l_copy) ? l_copy : l_object;
                case Delegate:
                    return null;
                case UnityEventBase:
                    return Activator.CreateInstance(p_value.GetType());
                case Array l_array:
                    var l_newArray = (Array)l_array.Clone();
                    for (int i = 0; i < l_newArray.Length; i++)
                        l_newArray.SetValue(CopyValue(l_array.GetValue(i), p_copies), i);
                    return l_newArray;
                case IList l_list when p_value.GetType().IsGenericType:
                    var l_newList = (IList)Activator.CreateInstance(p_value.GetType());
                    foreach (object l_item in l_list)
                        l_newList.Add(CopyValue(l_item, p_copies));
                    return l_newList;
                default:
                    return p_value;
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> _live = new List<GameObject>();
        internal readonly List<Component> _components = new List<Component>();
        internal bool _isPrefab;
        private bool _active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// A RectTransform among the types replaces the default Transform.
        /// </summary>
        public GameObject(string p_name = "New Game Object", params Type[] p_components)
        {
            name = p_name;
            AddComponent(p_components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (Type l_type in p_components.Where(p_type => !typeof(Transform).IsAssignableFrom(p_type)))
                AddComponent(l_type);
            _live.Add(this);
        }

        /// <summary>
        /// Host side: a game object kept out of the scene, to be copied with Instantiate.
        /// </summary>
        public static GameObject CreatePrefab(string p_name, params Type[] p_components) =>
            new GameObject(p_name, p_components) { _isPrefab = true };

        public void SetActive(bool p_value) => _active = p_value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type p_type)
        {
            var l_component = (Component)Activator.CreateInstance(p_type, true);
            l_component._gameObject = this;
            _components.Add(l_component);
            return l_component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T p_component)
        {
            p_component = GetComponent<T>();
            return p_component != null;
        }

        /// <summary>
        /// Depth first, this object first; children that are inactive are passed over.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T l_found = GetComponent<T>();
            if (l_found != null) return l_found;
            foreach (Transform l_child in transform._children.Where(p_child => p_child.gameObject.activeSelf))
            {
                l_found = l_child.gameObject.GetComponentInChildren<T>();
                if (l_found != null) return l_found;
            }
            return default;
        }

        /// <summary>
        /// Unity's Find also accepts a path with slashes; here the name must match exactly.
        /// </summary>
        public static GameObject Find(string p_name) => InScene().FirstOrDefault(p_object => p_object.name == p_name);

        /// <summary>
        /// Unity throws for a tag that is not defined; here an unknown tag simply gives no objects.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string p_tag) => InScene().Where(p_object => p_object.tag == p_tag).ToArray();

        public static GameObject FindGameObjectWithTag(string p_tag) => FindGameObjectsWithTag(p_tag).FirstOrDefault();

        /// <summary>
        /// The active objects of the scene: live, not destroyed, and not under a prefab.
        /// </summary>
        internal static IEnumerable<GameObject> InScene() =>
            _live.Where(p_object => !p_object._destroyed && p_object.activeInHierarchy && !p_object.Root()._isPrefab).ToList();

        private GameObject Root() => transform.parent == null ? this : transform.parent.gameObject.Root();
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public string tag => _gameObject.tag;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public bool TryGetComponent<T>(out T p_component) => _gameObject.TryGetComponent(out p_component);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();

        public Transform parent => _parent;
        public int childCount => _children.Count;

        public Transform GetChild(int p_index) => _children[p_index];

        public void SetParent(Transform p_parent)
        {
            _parent?._children.Remove(this);
            _parent = p_parent;
            _parent?._children.Add(this);
        }

        public void SetAsLastSibling()
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }
    }

    public sealed class RectTransform : Transform { }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; this one ignores enabled.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(p_camera => p_camera.tag == "MainCamera");
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }
}
