// Stand-in for the Input System's actions: an action with its bindings (authored path plus an
// optional override path), and the asset reference that points at an action.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.InputSystem
{
    public sealed class InputAction
    {
        private readonly InputBinding[] _bindings;

        /// <summary>
        /// Stable between runs, as an id saved in the input asset is: made from the action's name.
        /// </summary>
        public Guid id { get; }
        public string name { get; }
        public bool enabled { get; private set; }
        public IReadOnlyList<InputBinding> bindings => _bindings;

        /// <summary>
        /// Host side: an action, disabled, with one binding per control path.
        /// </summary>
        public InputAction(string p_name, params string[] p_bindingPaths)
        {
            name = p_name;
            id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(p_name)));
            _bindings = (p_bindingPaths ?? Array.Empty<string>()).Select(p_path => new InputBinding { path = p_path }).ToArray();
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        internal void SetOverridePath(int p_bindingIndex, string p_overridePath) =>
            _bindings[p_bindingIndex].overridePath = p_overridePath;

        public override string ToString() => name;
    }

    public struct InputBinding
    {
        [Flags]
        public enum DisplayStringOptions
        {
            DontUseShortDisplayNames = 1,
            DontOmitDevice = 2,
            DontIncludeInteractions = 4,
            IgnoreBindingOverrides = 8,
        }

        public string path { get; set; }
        /// <summary>
        /// Null when the binding is not overridden.
        /// </summary>
        public string overridePath { get; set; }
        public string effectivePath => overridePath ?? path;

        public override string ToString() => effectivePath;
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        /// <summary>
        /// Host side: a reference asset pointing at the action.
        /// </summary>
        public static InputActionReference Create(InputAction p_action)
        {
            var l_reference = CreateInstance<InputActionReference>();
            l_reference.action = p_action;
            l_reference.name = p_action?.name;
            return l_reference;
        }
    }
}
