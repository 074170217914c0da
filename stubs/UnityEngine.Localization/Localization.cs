// Stand-in for Unity's Localization and Addressables packages: locales, string tables that the host
// gives per locale, the selected locale with its change event, and names handed over through an
// operation handle (already complete: the tables are in memory).
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization
{
    public sealed class Locale : ScriptableObject
    {
        public string LocaleName { get => name; set => name = value; }
        public override string ToString() => LocaleName;
    }

    [Serializable]
    public class LocalizedString
    {
        [SerializeField] private string _table;
        [SerializeField] private string _entry;

        public LocalizedString() { }

        public LocalizedString(string p_table, string p_entry)
        {
            _table = p_table;
            _entry = p_entry;
        }

        public string GetLocalizedString() => LocalizationSettings.GetString(_table, _entry);

        public AsyncOperationHandle<string> GetLocalizedStringAsync() => new AsyncOperationHandle<string>(GetLocalizedString());

        public override string ToString() => $"{_table}/{_entry}";
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        private static readonly Dictionary<(Locale, string), IReadOnlyDictionary<string, string>> _tables = new();
        private static Locale _selectedLocale;

        public static event Action<Locale> SelectedLocaleChanged;

        static LocalizationSettings() => EngineHost.ResetOthers += () =>
        {
            _tables.Clear();
            _selectedLocale = null;
            SelectedLocaleChanged = null;
        };

        /// <summary>
        /// Raises SelectedLocaleChanged only when the locale really changes.
        /// </summary>
        public static Locale SelectedLocale
        {
            get => _selectedLocale;
            set
            {
                if (_selectedLocale == value) return;
                _selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Host side: a string table of one locale.
        /// </summary>
        public static void AddStringTable(Locale p_locale, string p_table, IReadOnlyDictionary<string, string> p_entries) =>
            _tables[(p_locale, p_table)] = p_entries;

        internal static string GetString(string p_table, string p_entry) =>
            _selectedLocale != null && _tables.TryGetValue((_selectedLocale, p_table), out var l_entries) && l_entries.TryGetValue(p_entry, out string l_text)
                ? l_text
                : $"No translation found for '{p_entry}' in {p_table}";
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// A finished operation: a handler added to it runs at once.
    /// </summary>
    public struct AsyncOperationHandle<T>
    {
        public T Result { get; }

        public AsyncOperationHandle(T p_result) => Result = p_result;

        public event Action<AsyncOperationHandle<T>> Completed
        {
            add => value(this);
            remove { }
        }
    }
}
