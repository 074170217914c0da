/*
 * Options menu panel that shows one tab of option rows at a time. Each activation rebuilds the
 * current tab: previous rows are torn down, tab buttons are updated, and the tab's layout is
 * walked to create header dividers and option widgets from every prefab whose IOptionUI accepts
 * the option. Restoring defaults resets each option of the current tab, and a locale change
 * relabels the tab buttons. Options are saved when the panel deactivates after having been opened,
 * and again on dispose.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Options.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
    public partial class OptionsPanelController : PanelController
    {
        public override void OnDispose()
        {
            base.OnDispose();
            _optionsProjectManager.SaveOptions();
            // Removes the locale and requirement handlers so the managers stop calling into a
            // disposed panel.
            _localizationProjectManager.OnLocaleChanged -= ReloadTabs;
            _optionsProjectManager.OnChangedRequirements -= ChangeRequirementsHandler;
        }
        public override void OnStart()
        {
            base.OnStart();
            // The panel starts invisible by zeroing its canvas group alpha.
            PanelReferences.CanvasGroup.alpha = 0;
        }
        public override void PreActivationLogic()
        {
            base.PreActivationLogic();
            SetupTab(_currentTab);
            // Marks that activation ran, so the next deactivation saves.
            _hasBeenOpen = true;
        }
        public override void PreDeactivationLogic()
        {
            base.PreDeactivationLogic();
            // Saves once per opening; a deactivation without a preceding activation skips the
            // save.
            if (_hasBeenOpen)
            {
                _hasBeenOpen = false;
                _optionsProjectManager.SaveOptions();
            }
        }

        #region Setup Logic
        /// <summary>
        /// Rebuilds the option area for p_tab and records it as the current tab.
        /// </summary>
        private void SetupTab(LocalizedString p_tab)
        {
            // Destroy current objects
            if (_createdElements.Count > 0)
            {
                foreach (var l_option in _createdElements)
                {
                    // Let each option UI unsubscribe before its object is destroyed; headers have none.
                    l_option.GetComponent<IOptionUI>()?.OnDestroy();
                    // Old rows are destroyed before the new tab is built, so rows from two tabs
                    // never mix.
                    Object.Destroy(l_option);
                }

                _createdElements.Clear();
            }

            _currentTab = p_tab;

            // Configure tabs and change active tab
            foreach (LocalizedString l_tabName in _tabs.Keys)
            {
                // The current tab's button is made non-interactable and its child CanvasGroup set
                // to alpha 1; every other tab gets interactable with alpha 0.
                _tabs[l_tabName].interactable = l_tabName != _currentTab;
                _tabs[l_tabName].transform.GetComponentInChildren<CanvasGroup>().alpha = l_tabName == _currentTab ? 1 : 0;
            }
            
            // Create options and titles
            OptionTab l_tabData = _data.Options.First((x) => x.TabName == _currentTab);
            // The tab looked up just above must exist in _data.Options, or First throws
            // InvalidOperationException.
            foreach (var l_optionLayout in l_tabData.OptionLayout)
            {
                if (l_optionLayout.Type == OptionLayoutType.Header)
                {
                    // Dividers go under panel element 2, the same parent as option rows, so
                    // on-screen order follows the layout order.
                    var l_header = Object.Instantiate(_data.OptionDividerPrefab, PanelReferences.PanelElements[2].Transform).GetComponent<OptionDivider>();
                    // Header text is read once here; ReloadTabs relabels only the tab buttons, so
                    // dividers update when the tab is rebuilt.
                    l_header.Title.text = l_optionLayout.Header.GetLocalizedString();
                    _createdElements.Add(l_header.gameObject);
                }
                else
                {
                    // Every prefab whose IOptionUI accepts the option is instantiated, so an
                    // option matched by two prefabs gets two rows.
                    foreach (GameObject l_prefab in _data.Prefabs)
                    {
                        IOptionUI l_optionUI = l_prefab.GetComponent<IOptionUI>();
                        // A prefab without an IOptionUI is logged and skipped instead of stopping
                        // the tab build.
                        if (l_optionUI == null)
                        {
                            Debug.Log($"Failed to get IOptionUI component from {l_prefab.gameObject.name}!");
                            continue;
                        }
                        if (!l_optionUI.CanInit(l_optionLayout.Option))
                            continue;
            
                        var l_option = Object.Instantiate(l_prefab, PanelReferences.PanelElements[2].Transform);
                        // The new instance's own IOptionUI is initialized; the prefab's component
                        // served only for the CanInit test.
                        l_option.GetComponent<IOptionUI>().Init(l_optionLayout.Option, _localizationProjectManager, SceneContainer.GetElement<IInputSceneManager>(), _sfxCollection);
                        _createdElements.Add(l_option);
                    }
                }
            }
            
            // Makes the restore-defaults button the last child of its parent, after any rows
            // instantiated there.
            _restoreDefaultsButton.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Resets each option row of the current tab to its default and skips header rows; the
        /// on-screen rows are not rebuilt here.
        /// </summary>
        private void SetDefaultSettings()
        {
            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            OptionTab l_tabData = _data.Options.First((x) => x.TabName == _currentTab);
            foreach (var l_optionLayout in l_tabData.OptionLayout)
            {
                if (l_optionLayout.Type == OptionLayoutType.Option)
                    l_optionLayout.Option.SetDefault();
            }
        }
        #endregion
        
        #region Helper Logic

        /// <summary>
        /// Relabels each tab button by reading its LocalizedString again.
        /// </summary>
        private void ReloadTabs(Locale p_locale)
        {
            foreach (LocalizedString l_tabName in _tabs.Keys)
            {
                _tabs[l_tabName].gameObject.GetComponentInChildren<TextMeshProUGUI>().text = l_tabName.GetLocalizedString();
            }
        }

        private void ChangeRequirementsHandler()
        {
            // The requirements notice is active exactly while the manager reports failed
            // requirements.
            _unmatchOptionsRequirements.SetActive(!_optionsProjectManager.PassedRequirements);
        }
        #endregion
    }
}
