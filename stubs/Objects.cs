// Stand-in for the Unity engine, which can't be had here: the scene objects and components that the scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Only a null reference is false here, while Unity also treats a destroyed object as
        /// false.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class GameObject : Object
    {
        public string name;
        public int layer;
        private readonly List<Component> _Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            _Components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in _Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);
        private readonly List<Transform> _Children = new List<Transform>();

        public Transform GetChild(int index)
        {
            return _Children[index];
        }

        /// <summary>
        /// Unlike Unity, this only appends to the parent's child list: the child records no parent,
        /// and its position and scale don't follow the parent's.
        /// </summary>
        public void SetParent(Transform parent)
        {
            parent._Children.Add(this);
        }
    }

    public class Animator : Behaviour
    {
        // The triggers set during the last frame, for the host and the tests to read.
        public readonly List<string> Triggers = new List<string>();

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }
    }

    // Makes its object solid: a 1x1 box centred on the object's position.
    public class BoxCollider2D : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }
}
