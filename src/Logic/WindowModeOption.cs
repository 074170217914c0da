/*
 * Tracks which window mode preset matches the current Screen.fullScreenMode. Both Init and
 * InitializeOption re-read the actual mode and select the matching preset without applying it.
 * ApplyValue does nothing, because the resolution option passes CurrentElement.ScreenMode to
 * Screen.SetResolution. That option and the monitor option subscribe to this option's OnSetValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.ResourceManagement.AsyncOperations;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;


namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Window Mode Definition")]
    internal sealed class WindowModeOptionSO : CollectionSceneOption<WindowMode>
    {
        internal override void Init(IProjectContainer p_projectContainer, IOptionsContainer p_container, Core.Save.Logic.SaveController p_saveController)
        {
            base.Init(p_projectContainer, p_container, p_saveController);
            SetValue(GetModeIndex(Screen.fullScreenMode), false);
        }

        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            SetValue(GetModeIndex(Screen.fullScreenMode), false);
        }

        public override void ApplyValue()
        {}

        /// <summary>
        /// Returns the first preset whose mode equals p_mode, or 0 when none does; e.g.
        /// MaximizedWindow with only windowed and fullscreen presets selects the first preset.
        /// </summary>
        private int GetModeIndex(FullScreenMode p_mode)
        {
            for (int i = 0; i < Collection.Length; i++)
            {
                if (Collection[i].ScreenMode == p_mode)
                    return i;
            }

            return 0;
        }
    }


    [Serializable]
    internal struct WindowMode : ICollectionOptionElement
    {
        [SerializeField] private LocalizedString _modeName;
        [SerializeField] private FullScreenMode _screenMode;

        public FullScreenMode ScreenMode => _screenMode;

        public void GetName(Action<string> p_returnNameCallback)
        {
            _modeName.GetLocalizedStringAsync().Completed += (AsyncOperationHandle<string> p_name)
                => p_returnNameCallback.Invoke(p_name.Result);
        }

        public List<OptionRequirementSO> GetRequirements() => null;
    }
}
