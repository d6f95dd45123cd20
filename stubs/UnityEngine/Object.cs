// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members the game's scripts and the example host call.
// The engine itself is not here; Engine.cs holds the small part of it that runs the scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>A deep copy of a game object, its components and its children.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // The cast means a component argument throws InvalidCastException, whereas Unity also
            // accepts a component and returns the matching component of the copy.
            GameObject copy = ((GameObject)(Object)original).Copy(null);
            Engine.ActiveChanged(copy);
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            // Unity also destroys components and waits until the end of the frame. Here a game
            // object is deactivated and removed from Engine.objects at once, and a component
            // argument gives null, which throws on the next line.
            GameObject go = obj as GameObject;
            go.SetActive(false);
            Engine.objects.Remove(go);
        }

        /// <summary>Only one scene is ever loaded here, so every object already lives on.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.ActiveChanged(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>Calls the method on every component that has it, as the engine's messages do.</summary>
        public void SendMessage(string methodName, params object[] args)
        {
            foreach (Component component in components.ToArray())
            {
                Engine.Call(component, methodName, args);
            }
        }

        internal GameObject Copy(Transform parent)
        {
            // Each copied object gets "(Clone)" added to its name, children included; Unity adds
            // it only to the root object it returns.
            GameObject copy = new GameObject(name + "(Clone)") { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            foreach (Component component in components)
            {
                if (!(component is Transform))
                {
                    Component clone = component.Clone();
                    clone.gameObject = copy;
                    copy.components.Add(clone);
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            // The copy is shallow: a field that points at another object of the copied hierarchy
            // still points at the original, whereas Unity points such fields at the matching
            // copies.
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the named IEnumerator method of this script as a coroutine.</summary>
        public void StartCoroutine(string methodName)
        {
            Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName));
        }

        internal override Component Clone()
        {
            MonoBehaviour clone = (MonoBehaviour)base.Clone();
            clone.awoken = clone.started = false;
            return clone;
        }
    }

    /// <summary>Position only: nothing here rotates or scales.</summary>
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>Setting it keeps the world position, as in the engine.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position;
                if (_parent != null)
                {
                    _parent.children.Remove(this);
                }
                _parent = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = worldPosition;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }
    }
}
