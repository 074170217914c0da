/*
 * Maps presets of QualitySettings.vSyncCount to a selectable option. Init selects the preset
 * matching the current vSyncCount without applying it and subscribes to the monitor option, so
 * that a monitor change re-sets the current value. Preset names show the frame cap derived from
 * the current refresh rate.
 */
using ElleLia.Core.Architecture.Data;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.ResourceManagement.AsyncOperations;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Options.Data;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/VSync Definition")]
    internal sealed class VSyncOptionSO : CollectionProjectOption<VSyncData>
    {
        [SerializeField] private MonitorOptionSO _monitorOption;
        internal override void Init(IProjectContainer p_projectContainer, IOptionsContainer p_container, SaveController p_saveController)
        {
            base.Init(p_projectContainer, p_container, p_saveController);
            _monitorOption.OnSetValue += OnMonitorChanged;
            // If no preset matches the current vSyncCount, the value from the base initialisation
            // is kept.
            for (int i = 0; i < Collection.Length; i++) //Checking current vsync status
            {
                if (Collection[i].VSyncCount == QualitySettings.vSyncCount)
                {
                    SetValue(i, false);
                    return;
                }
            }
        }

        public override void SetDefault()
        {
            SetValue(Default);
        }

        public override void InitializeOption(IProjectContainer p_projectContainer)
        { }

        public override void ApplyValue()
        {
            QualitySettings.vSyncCount = Collection[Value].VSyncCount;
        }

        private void OnMonitorChanged()
        {
            // Re-sets the same index with the apply flag left at its default; the fps figure in
            // preset names depends on the refresh rate of the current display.
            SetValue(GetValue()); //After changing monitor - refleshing value
        }
    }

    [Serializable]
    internal class VSyncData : ICollectionOptionElement
    {
        [SerializeField] private LocalizedString _name;
        [SerializeField] private int _vsyncCount;
        public int VSyncCount => _vsyncCount;

        public void GetName(Action<string> p_returnNameCallback)
        {
            // A 60 Hz display with a count of 2 shows "(30 fps)". Integer division drops
            // fractions, so 75 Hz with 2 shows 37. A count of 0 or less shows the plain name.
            if(_vsyncCount > 0) //If Vsync on - showing current fps cap based on monitor refresh rate
            {
                _name.GetLocalizedStringAsync().Completed += (AsyncOperationHandle<string> p_name)
                    => p_returnNameCallback.Invoke($"{p_name.Result} ({Screen.currentResolution.refreshRate / _vsyncCount} fps)");
            }
            else
            {
                _name.GetLocalizedStringAsync().Completed += (AsyncOperationHandle<string> p_name)
                    => p_returnNameCallback.Invoke(p_name.Result);
            }
        }

        public List<OptionRequirementSO> GetRequirements() => null;
    }
}
