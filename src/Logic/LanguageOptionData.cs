/*
 * Describes one selectable language: a localized display name, the Locale to switch to, and a
 * requirements list. LanguageOptionSO matches elements by a lowercase substring of the Locale's
 * name and applies Locale through the localization manager.
 */
using System;
using System.Collections.Generic;
using ElleLia.VF.Options.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Logic
{
    [Serializable]
    struct LanguageOptionData : ICollectionOptionElement
    {
        #region Fields

        [SerializeField] private LocalizedString      _localeName;
        [SerializeField] private Locale               _locale;
        [SerializeField] private List<OptionRequirementSO> _requirements;

        #endregion



        #region Properties

        public Locale Locale { get => _locale; }

        #endregion



        #region Methods

        /// <summary>
        /// Asynchronous: the callback fires when the localized name has loaded.
        /// </summary>
        public void GetName(Action<string> p_returnNameCallback)
        {
            _localeName.GetLocalizedStringAsync().Completed += p_name =>
                                                               {
                                                                   p_returnNameCallback.Invoke(p_name.Result);
                                                               };
        }

        /// <summary>
        /// Returns the serialized list as stored on the element.
        /// </summary>
        public List<OptionRequirementSO> GetRequirements()
        {
            return _requirements;
        }

        #endregion
    }
}
