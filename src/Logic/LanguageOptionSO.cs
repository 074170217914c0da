/*
 * Keeps the language option in step with the project localization manager and with a language name
 * supplied through SetSteamLanguage. Init subscribes to locale changes. InitializeOption and the
 * change handler map the manager's current locale to a collection index, and SetDefault prefers
 * the supplied name over the base default. Saving stores both the index and that name, so a
 * differing name can override the saved index on load.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Options.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Language Definition")]
    class LanguageOptionSO : CollectionSceneOption<LanguageOptionData>
    {
        #region Fields

        private string                    _steamLanguage = string.Empty;
        private ILocalizationProjectManager _localizationManager;

        #endregion

        #region Methods

        internal override void Init(IProjectContainer   p_projectContainer, IOptionsContainer p_container,
                                    SaveController p_saveController)
        {
            base.Init(p_projectContainer, p_container, p_saveController);

            // Each locale change re-selects the matching element.
            _localizationManager = p_projectContainer.GetElement<ILocalizationProjectManager>(true);
            _localizationManager.OnLocaleChanged += OnLocaleChangedHandler;
        }

        public sealed override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            int localeIndex = GetValueIndex(_localizationManager.Locale);

            if(localeIndex != -1)
            {
                SetValue(localeIndex);
            }
        }

        private void OnLocaleChangedHandler(Locale p_locale)
        {
            // The lookup uses the manager's current Locale rather than p_locale; p_locale is used
            // only in the error message.
            int localeIndex = GetValueIndex(_localizationManager.Locale);

            if (localeIndex != -1)
            {
                SetValue(localeIndex);
            }
            else
            {
                Debug.LogError($"Failed to get locale settings for \"{p_locale.LocaleName}\"!");
            }
        }

        public override void SetDefault()
        {
            // With no supplied name the base default is used. Otherwise an unmatched name leaves
            // the value unchanged, since GetValueIndex has already logged the miss.
            if(string.IsNullOrEmpty(_steamLanguage))
            {
                base.SetDefault();
                return;
            }

            int steamLanguageIndex = GetValueIndex(_steamLanguage);

            if (steamLanguageIndex == -1)
            {
                return;
            }

            SetValue(steamLanguageIndex);

            Debug.Log($"Set default language as that has been set steam \"{_steamLanguage}\"");
        }

        public sealed override void ApplyValue()
        {
            Debug.Log($"Set language: {CurrentElement.Locale.LocaleName}");

            _localizationManager?.SetLocale(CurrentElement.Locale);
        }

        public void SetSteamLanguage(string p_language)
        {
            // Only a new name triggers SetDefault, so repeated calls with the same name do not
            // reset the choice.
            if (_steamLanguage != p_language)
            {
                _steamLanguage = p_language;
                SetDefault();
            }

            _steamLanguage = p_language;
        }

        private int GetValueIndex(Locale p_locale)
        {
            // A null locale is searched for as the text "null".
            return GetValueIndex(p_locale?.LocaleName ?? "null");
        }

        private int GetValueIndex(string p_localeName)
        {
            // Matching is a lowercase substring test and the first hit wins; for example,
            // "english" matches a locale named "English (en)" wherever it sits in the collection.
            p_localeName = p_localeName.ToLower();

            for (int i = 0; i < Collection.Length; i++)
            {
                if (Collection[i].Locale.LocaleName.ToLower().Contains(p_localeName))
                {
                    return i;
                }
            }

            Debug.LogError($"Locale \"{p_localeName}\" not found in available!");

            return -1;
        }

        public override void SaveOption(ISaveRegisterController p_register)
        {
            p_register.SetValue(0x0, Value);
            p_register.SetValue(0x1, _steamLanguage);
        }

        public override void LoadOption(ILoadRegisterController p_register)
        {
            // The saved index is restored first; the check below may then replace it.
            SetValue(p_register.GetValue<int>(0x0, true), false);

            string loadedLanguage = p_register.GetValue<string>(0x1);

            SetSteamLanguageIfWasChanged(loadedLanguage);
        }

        private void SetSteamLanguageIfWasChanged(string p_language)
        {
            // Both names must be non-empty and differ. The name already held, not the loaded one,
            // picks the index, and the field keeps its value.
            if (!string.IsNullOrEmpty(p_language) && !string.IsNullOrEmpty(_steamLanguage) &&
                _steamLanguage != p_language)
            {
                int valueIndex = GetValueIndex(_steamLanguage);

                if (valueIndex != -1)
                {
                    SetValue(valueIndex, false);
                }
            }
        }

        #endregion
    }
}
