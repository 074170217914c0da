/*
 * Base option asset. It holds the serialized OptionData whose save reference identifies the option
 * in the save file, plus visibility and lock flags that raise OnChangeState. Init registers the
 * option with its container and subscribes its SaveOption and LoadOption to the save controller,
 * then resets it to visible and unlocked. Derived options implement defaults, requirements, apply,
 * save and load. Through the protected publishers they raise OnSetValue and OnChangeRequirements.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Options.Data;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    public abstract class OptionSO : SerializedScriptableObject, IOption
    {
        /// <summary>
        /// Serialized by Odin rather than Unity, which lets OptionData be stored on this
        /// SerializedScriptableObject.
        /// </summary>
        [OdinSerialize] private OptionData _data = new OptionData();
        private IOptionsContainer _container;
        public IOptionsContainer Container => _container;
        public OptionData Data => _data;
        private SaveController _saveController;
            
        private bool _isVisible;
        private bool _isLocked;

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                // The state event fires on every assignment, even when the value does not change.
                _isVisible = value;
                OnChangeState?.Invoke();
            }
        }

        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                _isLocked = value;
                OnChangeState?.Invoke();
            }
        }

        public event System.Action OnSetValue;
        public event System.Action OnChangeState;
        public event System.Action OnChangeRequirements;

        internal virtual void Init(IProjectContainer p_projectContainer, IOptionsContainer p_container, SaveController p_saveController)
        {
            _container = p_container;
            // Registered with the container before the save callbacks, so the option is
            // discoverable by type even before any load happens.
            _container.AddElement(this);
            _saveController = p_saveController;
            // The controller calls SaveOption and LoadOption for the save entry named by
            // _data.SaveReference.
            _saveController.SubscribeCallbacks(_data.SaveReference, SaveOption, LoadOption);
            // Each assignment raises OnChangeState, so Init raises it twice.
            IsVisible = true;
            IsLocked = false;
        }

        protected void PublishOnSetValue()
        {
            OnSetValue?.Invoke();
        }

        protected void PublishOnChangeRequirements()
        {
            OnChangeRequirements?.Invoke();
        }

        public abstract void SetDefault();
        public abstract List<OptionRequirementSO> GetOptionRequirements();
        public abstract void ApplyValue();
        public abstract void SaveOption(ISaveRegisterController p_register);
        public abstract void LoadOption(ILoadRegisterController p_register);
    }
}
