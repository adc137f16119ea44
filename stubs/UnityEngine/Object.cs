// Stand-in for the Unity engine: objects, their hierarchy and the messages sent to scripts.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Copies the object and its components, field values included, under the given parent.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            // Only components are copied, onto a new object, so the prefab's children are left
            // behind, unlike Unity, which copies the whole hierarchy; anything but a GameObject
            // fails the cast.
            GameObject prefab = (GameObject)original;
            GameObject copy = new GameObject(prefab.name + "(Clone)");
            foreach (Component component in prefab.components.Skip(1))
            {
                copy.Attach(component.Clone());
            }
            copy.active = prefab.active;
            copy.transform.parent = parent;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Only GameObjects are accepted, and when the time comes the object is just detached,
            // with no OnDisable or OnDestroy, unlike Unity, which also destroys components and
            // sends both.
            Engine.doomed.Add(((GameObject)obj, Time.time + t));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Quaternion rotation;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Siblings().Remove(this);
                parentTransform = value;
                Siblings().Add(this);
                gameObject.Refresh();
            }
        }

        internal List<Transform> Siblings()
        {
            return parentTransform == null ? Engine.roots : parentTransform.children;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awake, running, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                Refresh(gameObject.activeInHierarchy);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Sends Awake the first time the object is live, and OnEnable each time the script comes on.
        /// </summary>
        internal void Refresh(bool live)
        {
            bool wasRunning = running;
            // A disabled script on a live object gets no Awake here, unlike Unity, which calls
            // Awake regardless; disabling a script sends no OnDisable either.
            running = live && isEnabled && !Engine.building;
            if (running && !wasRunning && this is MonoBehaviour script)
            {
                if (!awake)
                {
                    awake = true;
                    script.Send("Awake");
                }
                script.Send("OnEnable");
            }
        }

        internal override Component Clone()
        {
            Behaviour copy = (Behaviour)base.Clone();
            copy.awake = copy.running = copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Calls the script's method of that name, private ones included; what it throws is logged.
        /// </summary>
        internal void Send(string method)
        {
            MethodInfo target = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                target?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool isActive = true;
        public readonly Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            Attach(transform);
            Engine.roots.Add(transform);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool active
        {
            get { return isActive; }
            set { SetActive(value); }
        }

        public bool activeInHierarchy
        {
            get { return isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return Engine.All().Find(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            isActive = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Refresh();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            T found = activeInHierarchy ? GetComponent<T>() : default;
            foreach (Transform child in transform.children)
            {
                if (found == null)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                script.Send(methodName);
            }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void Refresh()
        {
            bool live = activeInHierarchy;
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToList())
            {
                behaviour.Refresh(live);
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Refresh();
            }
        }
    }
}
