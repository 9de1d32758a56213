// Stand-in for the Unity engine, the host that the hook is loaded into: a plain replacement of
// just the types and members that the hook and the game stand-in use, written from those callers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        /// <summary>
        /// A vector too short to have a direction normalizes to (0, 0).
        /// </summary>
        public Vector2 normalized
        {
            get
            {
                float length = magnitude;
                return length > 1E-05f ? new Vector2(x / length, y / length) : new Vector2(0, 0);
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    /// <summary>
    /// Every GameObject made is kept in one scene, where Find looks for it by name.
    /// </summary>
    public class GameObject
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        readonly string name;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
        }

        /// <summary>
        /// An active GameObject of that name, else null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return scene.FirstOrDefault(o => o.active && o.name == name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            active = value;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A click on the button raises onClick.
    /// </summary>
    public class Button : Component, IPointerClickHandler
    {
        public event Action onClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem
    {
        public static EventSystem current;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public delegate void EventFunction<T>(T handler, PointerEventData eventData);

    public static class ExecuteEvents
    {
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (handler, eventData) => handler.OnPointerClick(eventData);

        /// <summary>
        /// Calls functor on each component of target that is a T.
        /// </summary>
        public static void Execute<T>(GameObject target, PointerEventData eventData, EventFunction<T> functor)
        {
            foreach (T handler in target.components.OfType<T>().ToList())
                functor(handler, eventData);
        }
    }
}
