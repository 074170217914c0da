/*
 * Keeps rebindable key bindings as an option. The real state is the binding overrides held on
 * Input System actions, not the typed Value. InitializeOption resolves each configured action
 * reference through the scene's input manager into a Keybind pair of action and binding index.
 * SetDefault removes those overrides. Saving writes each action's overrides as JSON keyed by the
 * action's id. Loading applies the JSON back to actions with a matching id and then re-raises the
 * change events. Because overrides act on the actions directly, ApplyValue has nothing to do.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Save;
using ElleLia.VF.Tutorial.Logic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Keybind Definition")]
    internal sealed class KeybindOptionSO : SceneOptionSO<InputAction>
    {
        [SerializeField]private KeybindData[] _keybindingDatas;
        [SerializeField] private bool _allowMouse;

        /// <summary>
        /// Rebuilt on each InitializeOption call from the current scene's actions, so it is empty
        /// until a scene has initialized this option.
        /// </summary>
        private readonly List<Keybind> _keybindings = new List<Keybind>();

        public List<Keybind> Keybindings => _keybindings;
        public bool AllowMouse => _allowMouse;
        public override void SetDefault()
        {
            // Only the override at each configured binding index is removed; the action's other
            // bindings keep theirs.
            foreach (Keybind keybind in _keybindings)
                keybind.InputAction.RemoveBindingOverride(keybind.ActionBindingIndex);

            // Raises the set-value event so UI refreshes, without changing Value or raising the
            // requirements event.
            PublishOnSetValue();
        }

        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            IInputSceneManager inputSceneManager = p_sceneContainer.GetElement<IInputSceneManager>();
            // Cleared first so that initializing again in a new scene does not keep actions from
            // the previous scene or add duplicates.
            _keybindings.Clear();
            foreach (KeybindData keybindData in _keybindingDatas)
            {
                InputAction inputAction = inputSceneManager.GetInputAction(keybindData.InputReference);
                // References the input manager cannot resolve are skipped, so Keybindings may hold
                // fewer entries than _keybindingDatas.
                if (inputAction is null) continue;

                Keybind keybind = new Keybind()
                {
                    InputAction = inputAction, 
                    ActionBindingIndex = keybindData.ActionBindingIndex,
                };

                _keybindings.Add(keybind);
            }
        }

        public override void ApplyValue()
        {
            // Don't do anything ( Can't re-rebind the only way is to re-apply the bind again
        }

        public override bool HasValue(InputAction p_value)
        {
            return Value == p_value;
        }
        public override void SaveOption(ISaveRegisterController p_register)
        {
            Dictionary<System.Guid, string> overridesData = new Dictionary<System.Guid, string>();

            foreach (Keybind keybind in _keybindings)
            {
                // The JSON holds every override on the action. Two keybinds sharing one action
                // therefore write the same dictionary entry.
                string jsonRebind = keybind.InputAction.SaveBindingOverridesAsJson();
                // An empty result means the action has no overrides, so it is left out of the
                // save.
                if(!string.IsNullOrEmpty(jsonRebind))
                    overridesData[keybind.InputAction.id] = jsonRebind;
            }   

            p_register.SetValue(saveKey: 0, overridesData);
        }
        public override void LoadOption(ILoadRegisterController p_register)
        {
            foreach(KeyValuePair<System.Guid, string> data in p_register.GetValue<Dictionary<System.Guid, string>>(saveKey: 0))
            {
                // Entries are matched by action id. Ids with no keybind in this scene are ignored
                // by the null-conditional call.
                Keybind keybind = _keybindings.FirstOrDefault(input => input.InputAction.id == data.Key);
                keybind?.InputAction.LoadBindingOverridesFromJson(data.Value);
            }

            // Stores the unchanged Value without applying, only to raise the set-value and
            // requirements events after the overrides change.
            SetValue(Value, false);
        }

        public string GetReadableName()
        {
            // Since InitializeOption never adds a null action, this in effect takes the first
            // keybind, and it yields an empty string when the list is empty.
            Keybind keybind = _keybindings.FirstOrDefault(keybind => keybind.InputAction != null);

            if (keybind == null) return "";

            // The display string leaves out interactions such as hold or tap, giving only the key
            // for the configured binding index.
            return keybind.InputAction.GetBindingDisplayString(keybind.ActionBindingIndex, InputBinding.DisplayStringOptions.DontIncludeInteractions);
        }

        public override List<OptionRequirementSO> GetOptionRequirements()
        {
            // Returns null, which the project manager's requirement check treats as an empty list.
            return default;
        }


        [System.Serializable]
        public class KeybindData
        {
            [SerializeField] private InputActionReference _inputReference;
            [SerializeField] private int _actionBindingIndex;

            private int _actionBindingsCount => _inputReference == null ? 0 : _inputReference.action.bindings.Count - 1;
            private bool _isInputCommandNull => _inputReference == null;

            public InputActionReference InputReference => _inputReference;
            public int ActionBindingIndex => _actionBindingIndex;
            
            string Editor_GetCurrentBindingName()
            {
                return "";
            }
        }

        /// <summary>
        /// Runtime pairing of a resolved action with the binding index whose override this option
        /// manages.
        /// </summary>
        public class Keybind
        {
            public InputAction InputAction { get; set; } = default;
            public int ActionBindingIndex { get; set; } = default;
        }
    }
}
