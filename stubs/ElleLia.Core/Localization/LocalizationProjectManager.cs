// Replacement of the maker's localization manager, over the Localization stand-in.
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace ElleLia.Core.Localization.Logic
{
    public interface ILocalizationProjectManager
    {
        Locale Locale { get; }

        /// <summary>
        /// Raised whoever changed the locale, and only when it really changes.
        /// </summary>
        event Action<Locale> OnLocaleChanged;

        void SetLocale(Locale p_locale);
        string GetLocalizedText(string p_table, string p_key);
    }

    public sealed class LocalizationProjectManager : LogicManager<IProjectContainer>, ILocalizationProjectManager
    {
        public Locale Locale => LocalizationSettings.SelectedLocale;
        public event Action<Locale> OnLocaleChanged;

        public LocalizationProjectManager(IProjectContainer p_container) : base(p_container) =>
            LocalizationSettings.SelectedLocaleChanged += p_locale => OnLocaleChanged?.Invoke(p_locale);

        public void SetLocale(Locale p_locale) => LocalizationSettings.SelectedLocale = p_locale;

        public string GetLocalizedText(string p_table, string p_key) => new LocalizedString(p_table, p_key).GetLocalizedString();
    }
}
