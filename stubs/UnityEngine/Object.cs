// Stand-in for the Unity engine (not served by any registry): objects, the hierarchy, Instantiate,
// Destroy and a frame loop for the host. It renders nothing.
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public string name { get; set; }

        public static bool operator ==(Object x, Object y)
        {
            return ReferenceEquals(Alive(x), Alive(y));
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        private static Object Alive(Object o)
        {
            return (object)o == null || o._destroyed ? null : o;
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Copies a whole tree; fields and listeners that point inside it point at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component component)
                {
                    foreach (var field in SerializedFields(component.GetType()))
                    {
                        var value = field.GetValue(component);
                        if (value is Object o && map.TryGetValue(o, out var mapped))
                        {
                            value = mapped;
                        }
                        else if (value is UnityEventBase unityEvent)
                        {
                            value = unityEvent.Clone(map);
                        }
                        // Values that are not Objects, such as lists, are shared between original
                        // and copy here, and references inside them are not remapped. Unity
                        // serializes such values, so each copy gets its own.
                        field.SetValue(pair.Value, value);
                    }
                }
            }
            copy.name = source.name + "(Clone)";
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            foreach (var component in source._components)
            {
                map[component] = component is Transform && !(component is RectTransform) ? copy.transform : copy.AddComponent(component.GetType());
            }
            foreach (var child in source._children)
            {
                CloneTree(child, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        // The fields that Unity serializes: public or [SerializeField], declared below Component.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                    {
                        yield return field;
                    }
                }
            }
        }

        // The object leaves its parent and the scene, and compares equal to null from now on.
        public static void Destroy(Object obj)
        {
            // Only GameObjects are destroyed here, and at once. Unity also destroys components and
            // assets, and delays destruction until the current update loop ends.
            if (obj is GameObject gameObject && gameObject != null)
            {
                gameObject.transform.SetParent(null);
                gameObject.MarkDestroyed();
            }
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            return GameObject.InScene<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> _scene = new List<GameObject>();
        internal readonly List<Component> _components = new List<Component>();
        internal readonly List<GameObject> _children = new List<GameObject>();
        internal GameObject _parent;
        private bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            _scene.Add(this);
        }

        public Transform transform => (Transform)_components[0];
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (_parent == null || _parent.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes here. Unity also runs OnEnable or OnDisable on the object's
            // behaviours.
            _active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Unity runs Awake and OnEnable on a new behaviour of an active object right away.
            // Here nothing of it runs until a frame starts it.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            // As the serializer does: serialized UnityEvents are never null.
            foreach (var field in SerializedFields(type))
            {
                if (field.GetValue(component) == null && typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            if (component is RectTransform)
            {
                _components[0] = component;
            }
            else
            {
                _components.Add(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Components on this object and its active descendants.
        public T[] GetComponentsInChildren<T>()
        {
            return _components.OfType<T>().Concat(_children.Where(c => c.activeSelf).SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
        }

        // Components of the objects that are active in the scene.
        internal static List<T> InScene<T>()
        {
            return _scene.Where(g => g.activeInHierarchy).SelectMany(g => g._components).OfType<T>().ToList();
        }

        internal void MarkDestroyed()
        {
            _destroyed = true;
            _scene.Remove(this);
            foreach (var component in _components)
            {
                component._destroyed = true;
            }
            foreach (var child in _children)
            {
                child.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component, System.Collections.IEnumerable
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent => gameObject._parent?.transform;
        public int childCount => gameObject._children.Count;

        /// <summary>
        /// worldPositionStays is ignored and position is not relative to the parent here. In Unity,
        /// the argument decides whether the world pose or the local pose is kept.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            gameObject._parent?._children.Remove(gameObject);
            gameObject._parent = parent?.gameObject;
            gameObject._parent?._children.Add(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            var siblings = gameObject._parent?._children;
            if (siblings != null)
            {
                siblings.Remove(gameObject);
                siblings.Insert(index, gameObject);
            }
        }

        public Transform GetChild(int index)
        {
            return gameObject._children[index].transform;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        // A copy, so that children may be destroyed while a loop walks them.
        public System.Collections.IEnumerator GetEnumerator()
        {
            return gameObject._children.Select(c => c.transform).ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool _started;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = Activator.CreateInstance<T>();
            instance.name = typeof(T).Name;
            return instance;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    // The host's frame loop (Unity's player runs it): Start once, then Update, on active behaviours.
    public static class EngineLoop
    {
        public static void NewScene()
        {
            GameObject._scene.Clear();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            // Awake, OnEnable and LateUpdate are never called here, and no behaviour can be
            // disabled, unlike in Unity's player.
            var behaviours = GameObject.InScene<MonoBehaviour>();
            foreach (var behaviour in behaviours.Where(b => b != null && !b._started))
            {
                behaviour._started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b != null && b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes)?.Invoke(behaviour, null);
        }
    }
}
