/*
 * Holds one autosave choice: a disabled flag and a minute count. When Disabled is true the minute
 * count is not used. AutosaveFrequencyOptionSO builds the display names and intervals from these
 * values.
 */
using System;
using System.Collections.Generic;
using ElleLia.VF.Options.Data;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [Serializable]
    struct AutosaveModeData : ICollectionOptionElement
    {
        #region Fields

        [SerializeField] private bool           _disabled;
        [SerializeField] private int _minutesBetweenSave;

        #endregion


        #region Properties

        public int MinutesBetweenSave { get => _minutesBetweenSave; }

        public bool Disabled { get => _disabled; }

        #endregion
        
        
        #region Methods

        public void GetName(Action<string> p_returnNameCallback)
        {
        }

        public List<OptionRequirementSO> GetRequirements()
        {
            // Returns null; no requirements apply.
            return null;
        }

        #endregion
    }
}
