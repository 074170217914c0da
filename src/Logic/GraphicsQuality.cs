/*
 * Describes one graphics quality level: a localized name, an optional volume profile that replaces
 * the main volume's profile, and a requirements list. GraphicsQualityOptionSO passes the element's
 * index to QualitySettings, so element order matters.
 */
using System;
using System.Collections.Generic;
using ElleLia.VF.Options.Data;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Rendering;

namespace ElleLia.VF.Options.Logic
{
    [Serializable]
    struct GraphicsQuality : ICollectionOptionElement
    {
        #region Fields

        [SerializeField] private LocalizedString               _qualityName;
        [SerializeField] private VolumeProfile                 _overrideVolumeProfile;
        [SerializeField] private List<OptionRequirementSO>     _requirements;

        #endregion
        
        #region Methods

        public void GetName(Action<string> p_returnNameCallback)
        {
            _qualityName.GetLocalizedStringAsync().Completed += p_name =>
                                                                {
                                                                    p_returnNameCallback.Invoke(p_name.Result);
                                                                };
        }

        /// <summary>
        /// May be null; GraphicsQualityOptionSO then falls back to the volume's shared profile.
        /// </summary>
        public VolumeProfile GetOverrideVolumeProfile()
        {
            return _overrideVolumeProfile;
        }

        /// <summary>
        /// Unlike the antialiasing elements, this returns the serialized list.
        /// </summary>
        public List<OptionRequirementSO> GetRequirements()
        {
            return _requirements;
        }

        #endregion
    }
}
