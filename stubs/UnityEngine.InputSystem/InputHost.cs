// Stand-in for the Input System's devices: the host presses a control by its path
// ("<Keyboard>/space", "<Mouse>/leftButton"); waiting rebinding operations take the press first.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputHost
    {
        private static readonly List<InputActionRebindingExtensions.RebindingOperation> _activeOperations =
            new List<InputActionRebindingExtensions.RebindingOperation>();

        /// <summary>
        /// A press that no rebinding operation took.
        /// </summary>
        public static event Action<string> OnPress;

        static InputHost() => EngineHost.ResetOthers += Reset;

        /// <summary>
        /// Offers the press to every waiting rebinding operation; when none takes it, to OnPress.
        /// </summary>
        public static void Press(string p_controlPath)
        {
            bool l_taken = false;
            foreach (var l_operation in _activeOperations.ToArray())
                l_taken |= l_operation.TakePress(p_controlPath);
            if (!l_taken)
                OnPress?.Invoke(p_controlPath);
        }

        /// <summary>
        /// Case-insensitive; a pattern without a slash ("Mouse", "&lt;Mouse&gt;") matches every
        /// control of that device.
        /// </summary>
        internal static bool Matches(string p_pattern, string p_controlPath)
        {
            if (string.IsNullOrEmpty(p_pattern) || string.IsNullOrEmpty(p_controlPath)) return false;
            if (p_pattern.Contains('/'))
                return string.Equals(p_pattern, p_controlPath, StringComparison.OrdinalIgnoreCase);

            int l_slash = p_controlPath.IndexOf('/');
            string l_device = l_slash < 0 ? p_controlPath : p_controlPath.Substring(0, l_slash);
            return string.Equals(p_pattern.Trim('<', '>'), l_device.Trim('<', '>'), StringComparison.OrdinalIgnoreCase);
        }

        internal static void AddOperation(InputActionRebindingExtensions.RebindingOperation p_operation) =>
            _activeOperations.Add(p_operation);

        internal static void RemoveOperation(InputActionRebindingExtensions.RebindingOperation p_operation) =>
            _activeOperations.Remove(p_operation);

        private static void Reset()
        {
            _activeOperations.Clear();
            OnPress = null;
        }
    }
}
