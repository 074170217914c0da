/*
 * Maps the selected autosave element to an autosave interval on the scene's save manager, and
 * builds each element's display name from two localized strings. A disabled element shows the
 * disabled text and sends zero. Any other element shows its minute count followed by the minute
 * text, and sends minutes times sixty.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Autosave Frequency Definition")]
    class AutosaveFrequencyOptionSO : CollectionSceneOption<AutosaveModeData>
    {
        #region Fields

        [SerializeField] private LocalizedString _disabledName;
        [SerializeField] private LocalizedString _minuteName;
        
        private ISaveSceneManager _saveSceneManager;

        #endregion

        
        #region Methods

        public sealed override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            // The save manager may be absent from a scene; the null-conditional calls in
            // ApplyValue then do nothing.
            _saveSceneManager = p_sceneContainer.GetElement<ISaveSceneManager>(false);
        }

        public override void GetCollectionElementValueName(int p_index, Action<string> p_returnNameCallback)
        {
            if (Collection[p_index].Disabled)
            {
                _disabledName.GetLocalizedStringAsync().Completed += handle => { p_returnNameCallback.Invoke(handle.Result); };

                return;
            }

            // For example, MinutesBetweenSave 5 gives "5" directly followed by the loaded minute
            // text. Collection is read when the string finishes loading.
            _minuteName.GetLocalizedStringAsync().Completed += handle => { p_returnNameCallback.Invoke($"{Collection[p_index].MinutesBetweenSave}{handle.Result}"); };
        }

        public sealed override void ApplyValue()
        {
            if (CurrentElement.Disabled)
            {
                _saveSceneManager?.SetAutosaveTime(0);
                return;
            }

            // For example, 10 minutes passes 600.
            _saveSceneManager?.SetAutosaveTime(CurrentElement.MinutesBetweenSave * 60);
        }

        #endregion
    }
}
