// Stand-in for the Unity engine's scene objects (UnityEngine): objects, components, transforms and the
// MonoBehaviour lifecycle, with only the members this project calls. Engine.Frame is the engine's frame,
// driven by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.scene.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static void Destroy(Object obj)
        {
            // A component is removed at once here and gets no OnDestroy call, while Unity destroys
            // at the end of the frame and runs OnDestroy on a behaviour.
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }
            var gameObject = (GameObject)obj;
            gameObject.SetActive(false);
            gameObject.transform.SetParent(null);
            foreach (var child in gameObject.GetComponentsInChildren<Transform>(true))
            {
                GameObject.scene.Remove(child.gameObject);
                child.gameObject.GetComponents<MonoBehaviour>().ToList().ForEach(behaviour => behaviour.Destroyed());
            }
        }

        /// <summary>
        /// Copies a GameObject with its children and components; serialized fields (public or [SerializeField])
        /// are copied, references inside the copied hierarchy point at the copies, and Awake runs once all is set.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here; Unity also takes a component, copies its whole
            // object and returns the copied component.
            var copy = Copy((GameObject)(object)original, copies);
            // Transforms are not copied, so a copy starts at the default position and scale, where
            // Unity copies the original's transform values.
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        var value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out var mapped) ? mapped : value);
                    }
                }
            }
            copy.SetActive(((GameObject)(object)original).activeSelf);
            return (T)(object)copy;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(false);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Skip(1))
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                var childCopy = Copy(child.gameObject, copies);
                childCopy.transform.SetParent(copy.transform);
                childCopy.SetActive(child.gameObject.activeSelf);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Each object gets a RectTransform here, where Unity gives a new GameObject a plain
            // Transform.
            this.Attach(new RectTransform());
            scene.Add(this);
        }

        public Transform transform => (Transform)this.components[0];
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string path)
        {
            var names = path.Split('/', 2);
            // A name without a slash matches only root objects here, where Unity finds an active
            // object of that name anywhere in the scene.
            var root = scene.FirstOrDefault(o => o.transform.parent == null && o.activeSelf && o.name == names[0]);
            var found = names.Length == 1 || root == null ? root?.transform : root.transform.Find(names[1]);
            return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
        }

        /// <summary>
        /// Deactivating runs no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            var wasActive = this.activeInHierarchy;
            this.activeSelf = value;
            if (!wasActive && this.activeInHierarchy)
            {
                this.Enable();
            }
        }

        internal void Enable()
        {
            foreach (var behaviour in this.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Enable();
            }
            foreach (var child in this.transform.children.Where(c => c.gameObject.activeSelf).ToList())
            {
                child.gameObject.Enable();
            }
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            this.components.Add(component);
            if (component is MonoBehaviour behaviour && this.activeInHierarchy)
            {
                behaviour.Enable();
            }
            return component;
        }

        public Component AddComponent(Type type)
        {
            return this.Attach((Component)Activator.CreateInstance(type, true));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return this.components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return this.components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return this.GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !this.activeInHierarchy)
            {
                return new T[0];
            }
            return this.components.OfType<T>()
                .Concat(this.transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive)))
                .ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;

        public override string name
        {
            get => this.gameObject.name;
            set => this.gameObject.name = value;
        }

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => this.gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => this.gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => this.gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _position;

        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get; private set; }
        public int childCount => this.children.Count;

        public Vector3 position
        {
            get => this._position;
            set
            {
                foreach (var child in this.children)
                {
                    child.position = child.position + (value - this._position);
                }
                this._position = value;
            }
        }

        public void SetParent(Transform newParent)
        {
            var wasActive = this.gameObject.activeInHierarchy;
            this.parent?.children.Remove(this);
            this.parent = newParent;
            newParent?.children.Add(this);
            if (!wasActive && this.gameObject.activeInHierarchy)
            {
                this.gameObject.Enable();
            }
        }

        public Transform GetChild(int index) => this.children[index];

        public Transform Find(string path)
        {
            var found = this;
            foreach (var childName in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.name == childName);
            }
            return found;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        private bool awoken;
        private bool started;

        internal void Enable()
        {
            if (!this.awoken)
            {
                this.awoken = true;
                this.Call("Awake");
            }
            this.Call("OnEnable");
        }

        internal void Frame()
        {
            if (!this.started)
            {
                this.started = true;
                this.Call("Start");
            }
            this.Call("Update");
        }

        internal void Destroyed()
        {
            if (this.awoken)
            {
                this.Call("OnDestroy");
            }
        }

        private void Call(string method)
        {
            for (var type = this.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (found != null)
                {
                    found.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    /// <summary>
    /// The engine's frame: advances Time.time, runs Start and Update of the active behaviours, then the tweens.
    /// </summary>
    public static class Engine
    {
        public static void Frame(float deltaTime)
        {
            Time.time += deltaTime;
            foreach (var behaviour in GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
            {
                behaviour.Frame();
            }
            LeanTween.Update();
        }
    }
}
