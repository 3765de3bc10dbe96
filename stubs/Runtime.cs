// Stand-in for the Unity engine, which can't be had here: time, keys, 2D raycasts, and the frame loop that the
// engine runs the scripts in.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace,
        Tab,
        Return,
        Space,
        BackQuote,
        Alpha1,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter,
        LeftArrow,
        RightArrow,
        LeftShift,
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !heldBefore.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            if (axisName != "Horizontal")
            {
                throw new ArgumentException("Input axis " + axisName + " is not set up");
            }
            return (GetKey(KeyCode.RightArrow) ? 1.0f : 0.0f) - (GetKey(KeyCode.LeftArrow) ? 1.0f : 0.0f);
        }
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class Physics2D
    {
        // Returns the nearest solid box along the ray within the distance whose layer is in the mask; an origin
        // inside a box hits it.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = Vector2.Distance(direction, new Vector2(0.0f, 0.0f));
            var dir = new Vector2(direction.x / length, direction.y / length);
            var hit = new RaycastHit2D();
            float nearest = distance;
            foreach (var component in Engine.components)
            {
                if (component is BoxCollider2D && (layerMask & (1 << component.gameObject.layer)) != 0)
                {
                    Vector3 centre = component.transform.position;
                    float enter = 0.0f;
                    float exit = nearest;
                    if (_Slab(origin.x, dir.x, centre.x, ref enter, ref exit) && _Slab(origin.y, dir.y, centre.y, ref enter, ref exit))
                    {
                        nearest = enter;
                        hit.transform = component.transform;
                    }
                }
            }
            return hit;
        }

        // Narrows [enter, exit] to where the ray lies within the box's half width of the centre on one axis.
        private static bool _Slab(float origin, float dir, float centre, ref float enter, ref float exit)
        {
            float low = centre - 0.5f - origin;
            float high = centre + 0.5f - origin;
            if (dir == 0.0f)
            {
                return low <= 0.0f && high >= 0.0f;
            }
            float t1 = Math.Min(low / dir, high / dir);
            float t2 = Math.Max(low / dir, high / dir);
            enter = Math.Max(enter, t1);
            exit = Math.Min(exit, t2);
            return enter <= exit;
        }
    }

    // The engine's frame loop: the host builds a scene with new GameObject and AddComponent, then runs it a frame
    // at a time.
    public static class Engine
    {
        internal static List<Component> components = new List<Component>();

        // Empties the scene, as loading a new one does.
        public static void Clear()
        {
            components.Clear();
            Input.held.Clear();
            Input.heldBefore.Clear();
            Time.deltaTime = 0.0f;
        }

        // Runs one frame with these keys held: Start once on each new MonoBehaviour, then Update on every one, in
        // the order they were added.
        public static void RunFrame(float deltaTime, params KeyCode[] keys)
        {
            Time.deltaTime = deltaTime;
            Input.heldBefore = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            var behaviours = new List<MonoBehaviour>();
            foreach (var component in components)
            {
                if (component is Animator animator)
                {
                    animator.Triggers.Clear();
                }
                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Add(behaviour);
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    _Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours)
            {
                _Call(behaviour, "Update");
            }
        }

        private static void _Call(MonoBehaviour behaviour, string method)
        {
            var info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
