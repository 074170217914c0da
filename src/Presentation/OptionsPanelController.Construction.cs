/*
 * Builds the options panel: one button per tab in the panel data, each playing the tab sound and
 * opening its tab, then the first tab as the open one, the restore-defaults button and the
 * requirements warning. _tabs keeps each tab's name with its button, and _currentTab keeps the
 * open tab. ReloadTabs follows locale changes and ChangeRequirementsHandler follows requirement
 * changes, and the constructor also calls each once so the panel starts in step.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Options.Logic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
    /// <summary>
    /// Panel elements: 0 holds the requirements warning, 1 the tab buttons (its runtime element is
    /// the tab button), 2 the rows with the restore-defaults button among them.
    /// </summary>
    public partial class OptionsPanelController
    {
        private readonly OptionsPanelData _data;
        private readonly OptionsPanelSFXCollection _sfxCollection;
        private readonly OptionsProjectManager _optionsProjectManager;
        private readonly ILocalizationProjectManager _localizationProjectManager;
        private readonly Dictionary<LocalizedString, Button> _tabs = new Dictionary<LocalizedString, Button>();
        private readonly List<GameObject> _createdElements = new List<GameObject>();
        private readonly Button _restoreDefaultsButton;
        private readonly GameObject _unmatchOptionsRequirements;
        private readonly Camera _currentCamera;

        private LocalizedString _currentTab;
        private bool _hasBeenOpen;

        public OptionsPanelController(ref PanelControllerBaseData p_baseData, OptionsPanelData p_data, OptionsPanelSFXCollection p_sfxCollection) : base(ref p_baseData)
        {
            _data = p_data;
            _sfxCollection = p_sfxCollection;
            _currentCamera = Camera.main;
            _optionsProjectManager = SceneContainer.Project.GetElement<OptionsProjectManager>();
            _localizationProjectManager = SceneContainer.Project.GetElement<ILocalizationProjectManager>();

            foreach (OptionTab l_tab in _data.Options)
            {
                Button l_tabButton = PanelReferences.PanelElements[1].AddRuntimeElement().GetComponent<Button>();
                // foreach gives each pass its own l_tab, so every listener opens the tab of the
                // button it was added to.
                l_tabButton.onClick.AddListener(() =>
                {
                    _sfxCollection.TabButtonSFX?.Post(_currentCamera.gameObject);
                    SetupTab(l_tab.TabName);
                });
                // Two tabs whose names compare equal make Add throw ArgumentException.
                _tabs.Add(l_tab.TabName, l_tabButton);
            }
            // First throws InvalidOperationException when the data holds no tabs. ReloadTabs takes
            // the Locale that OnLocaleChanged passes, and null is handed here because no locale
            // comes with this first call.
            _currentTab = _data.Options.First().TabName;
            ReloadTabs(null);

            _restoreDefaultsButton = PanelReferences.PanelElements[2].GetReference<Button>("RestoreDefaults_Button");
            _restoreDefaultsButton.onClick.AddListener(SetDefaultSettings);
            _unmatchOptionsRequirements = PanelReferences.PanelElements[0].GetReference<Transform>("RequirementsWarning").gameObject;

            _localizationProjectManager.OnLocaleChanged += ReloadTabs;
            _optionsProjectManager.OnChangedRequirements += ChangeRequirementsHandler;
            // Runs once here so the warning shows the current requirements before any change is
            // raised.
            ChangeRequirementsHandler();
        }
    }
}
