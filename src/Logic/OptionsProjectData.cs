/*
 * Inspector data for the options system. It lists the option assets, and it names the save file
 * definition and elements database from which OptionsProjectManager builds its save controller.
 */
using ElleLia.Core.Save.Data;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [System.Serializable]
    internal class OptionsProjectData
    {
        /// <summary>
        /// Each asset is initialized by the manager in this array order.
        /// </summary>
        [SerializeField] private OptionSO[] _options;
        [SerializeField] private SaveFileDefinitionSO _saveFileDefinition;
        [SerializeField] private SaveElementsDatabaseSO _saveElementsDatabase;
        
        public OptionSO[] Options => _options;
        public SaveFileDefinitionSO SaveFileDefinition => _saveFileDefinition;
        public SaveElementsDatabaseSO SaveElementsDatabase => _saveElementsDatabase;
    }
}
