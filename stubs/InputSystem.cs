// Stand-in for Unity's Input System (UnityEngine.InputSystem): actions with binding paths, a
// performed event and ReadValue, reacting only while enabled. InputState is the host's keyboard
// and mouse: it presses a binding path or holds a value on it. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    public class InputAction
    {
        public readonly string name;
        public readonly InputActionType type;
        internal readonly List<(string path, Vector2 part)> bindings = new List<(string, Vector2)>();
        bool composite;
        public event Action<CallbackContext> performed;
        public bool enabled { get; private set; }

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) bindings.Add((binding, Vector2.zero));
        }

        /// <summary>A "2DVector" composite: each part (Up, Down, Left, Right) adds its direction while held.</summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            this.composite = true;
            return new CompositeSyntax(this);
        }

        public void Enable() { if (!enabled) InputState.actions.Add(this); enabled = true; }
        public void Disable() { InputState.actions.Remove(this); enabled = false; }

        public T ReadValue<T>() where T : struct
        {
            Vector2 v = Vector2.zero;
            if (enabled && composite)
            {
                foreach (var b in bindings) if (InputState.Value(b.path).sqrMagnitude > 0) v += b.part;
                v = Vector2.ClampMagnitude(v, 1);
            }
            else if (enabled && bindings.Count > 0) v = InputState.Value(bindings[0].path);
            return typeof(T) == typeof(float) ? (T)(object)v.x : (T)(object)v;
        }

        internal void Perform() => performed?.Invoke(new CallbackContext { action = this });

        public struct CallbackContext
        {
            public InputAction action;
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }

        public struct CompositeSyntax
        {
            readonly InputAction action;
            internal CompositeSyntax(InputAction action) => this.action = action;
            public CompositeSyntax With(string part, string binding)
            {
                var dir = part switch { "Up" => new Vector2(0, 1), "Down" => new Vector2(0, -1), "Left" => new Vector2(-1, 0), _ => new Vector2(1, 0) };
                action.bindings.Add((binding, dir));
                return this;
            }
        }
    }

    /// <summary>The host's devices: held values by binding path, and presses.</summary>
    public static class InputState
    {
        internal static readonly List<InputAction> actions = new List<InputAction>();
        static readonly Dictionary<string, Vector2> values = new Dictionary<string, Vector2>();

        public static void Reset() { actions.Clear(); values.Clear(); }
        internal static Vector2 Value(string path) => values.TryGetValue(path, out var v) ? v : Vector2.zero;

        /// <summary>Holds a value on a path (a key counts as held while its value is not zero).</summary>
        public static void Set(string path, Vector2 value) => values[path] = value;

        /// <summary>Presses and releases a button: every enabled action bound to it performs. Returns how many did.</summary>
        public static int Press(string path)
        {
            var hit = actions.Where(a => a.bindings.Any(b => b.path == path)).ToList();
            foreach (var a in hit) a.Perform();
            return hit.Count;
        }
    }
}
