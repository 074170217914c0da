/*
 * Describes one antialiasing choice: an HDRP camera antialiasing mode paired with a localized
 * display name. AntialiasingOptionSO reads AntialiasingMode when applying the selected element,
 * and the menu gets the text through GetName.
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
    struct AntialiasingData : ICollectionOptionElement
    {
        #region Fields

        [SerializeField] private HDAdditionalCameraData.AntialiasingMode _antialiasingMode;
        [SerializeField] private LocalizedString                         _modeName;

        #endregion

        #region Properties

        public HDAdditionalCameraData.AntialiasingMode AntialiasingMode { get => _antialiasingMode; }

        #endregion

        #region Methods

        /// <summary>
        /// The callback runs only after the localized string finishes loading, so callers must not
        /// expect the name to be ready when this method returns.
        /// </summary>
        public void GetName(Action<string> p_returnNameCallback)
        {
            _modeName.GetLocalizedStringAsync().Completed += p_name =>
                                                             {
                                                                 p_returnNameCallback.Invoke(p_name.Result);
                                                             };
        }

        public List<OptionRequirementSO> GetRequirements()
        {
            return null;
        }

        #endregion
    }
}
