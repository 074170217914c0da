// Replacement of the maker's input scene manager: holds the scene's actions, turns them on and
// off, and raises UI navigation from arrow presses the host sends through InputHost.Press.
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    public interface IInputSceneManager
    {
        UiInputLayout UiInputLayout { get; }
        /// <summary>
        /// The scene's action with the reference's action id; null when the scene has none.
        /// </summary>
        InputAction GetInputAction(InputActionReference p_reference);
        void EnableInput();
        void DisableInput();
    }

    public sealed class InputLayoutAction<TValue>
    {
        public event Action<TValue> OnPerformed;
        internal void Perform(TValue p_value) => OnPerformed?.Invoke(p_value);
    }

    public sealed class UiInputLayout
    {
        public InputLayoutAction<Vector2> Navigation { get; } = new InputLayoutAction<Vector2>();
    }

    public sealed class InputSceneManager : LogicManager<ISceneContainer>, IInputSceneManager
    {
        private readonly List<InputAction> _actions;

        public UiInputLayout UiInputLayout { get; } = new UiInputLayout();

        /// <summary>
        /// Enables the actions. Navigation follows arrow presses whether or not the actions are on.
        /// </summary>
        public InputSceneManager(ISceneContainer p_container, params InputAction[] p_gameplayActions) : base(p_container)
        {
            _actions = (p_gameplayActions ?? Array.Empty<InputAction>()).Where(p_action => p_action != null).ToList();
            EnableInput();
            InputHost.OnPress += OnPress;
        }

        public InputAction GetInputAction(InputActionReference p_reference)
        {
            InputAction l_wanted = p_reference == null ? null : p_reference.action;
            return l_wanted == null ? null : _actions.FirstOrDefault(p_action => p_action.id == l_wanted.id);
        }

        public void EnableInput() => _actions.ForEach(p_action => p_action.Enable());

        public void DisableInput() => _actions.ForEach(p_action => p_action.Disable());

        private void OnPress(string p_controlPath)
        {
            if (string.Equals(p_controlPath, "<Keyboard>/upArrow", StringComparison.OrdinalIgnoreCase))
                UiInputLayout.Navigation.Perform(new Vector2(0, 1));
            else if (string.Equals(p_controlPath, "<Keyboard>/downArrow", StringComparison.OrdinalIgnoreCase))
                UiInputLayout.Navigation.Perform(new Vector2(0, -1));
        }
    }
}
