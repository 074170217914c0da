/*
 * Describes one TAA quality choice: an HDRP temporal antialiasing quality level with a localized
 * display name. AntialiasingTaaQualityOptionSO reads TaaQuality when applying the selected element
 * to cameras.
 */
using System;
using System.Collections.Generic;
using ElleLia.VF.Options.Data;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Rendering.HighDefinition;

namespace ElleLia.VF.Options.Logic
{
    [Serializable]
    struct AntialiasingTaaQualityData : ICollectionOptionElement
    {
        #region Fields

        [SerializeField] private HDAdditionalCameraData.TAAQualityLevel _taaQuality;
        [SerializeField] private LocalizedString                        _modeName;

        #endregion

        #region Properties

        public HDAdditionalCameraData.TAAQualityLevel TaaQuality { get => _taaQuality; }

        #endregion

        #region Methods

        /// <summary>
        /// Resolves the name asynchronously; the callback fires once the localized string has
        /// loaded, not before this method returns.
        /// </summary>
        public void GetName(Action<string> p_returnNameCallback)
        {
            _modeName.GetLocalizedStringAsync().Completed += p_name =>
                                                             {
                                                                 p_returnNameCallback.Invoke(p_name.Result);
                                                             };
        }

        /// <summary>
        /// Returns null; no requirements are attached to these elements.
        /// </summary>
        public List<OptionRequirementSO> GetRequirements()
        {
            return null;
        }

        #endregion
    }
}
