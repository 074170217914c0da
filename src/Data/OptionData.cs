/*
 * Serializable per-option data that pairs a save-container reference, serialized through Odin,
 * with a localized display name, and exposes both read-only.
 */
using System;
using ElleLia.Core.Save.Data;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Data
{
    [Serializable]
    public class OptionData
    {
        
        #region Properties
        public SaveContainerElementRef SaveReference => _saveReference;
        public LocalizedString OptionName => _optionName;
        #endregion
        
        #region Serialized Fields
        /// <summary>
        /// Starts as a fresh instance rather than null.
        /// </summary>
        [OdinSerialize] SaveContainerElementRef _saveReference = new ();
        [SerializeField] LocalizedString _optionName;
        #endregion
    }
}
