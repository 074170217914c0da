/*
 * First-run language picker. The first controller built in the process starts a coroutine that
 * waits 0.8 s of real time, then waits for the options manager to finish initializing, and shows
 * the panel only when no options file was found. Activation builds one button per language entry;
 * each button sets the language option to its index, and the current language's button is clicked
 * at once so it starts selected. Vertical navigation moves the selection one entry up or down.
 * Confirm swaps the language list for an info view whose own confirm button hides the panel, and
 * deactivation unsubscribes navigation and saves the options.
 */
using System;
using System.Collections;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Options.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
    public partial class LanguageOptionPopupPanelController : PanelController
    {
        /// <summary>
        /// The flag is static, so it is shared by every instance and only the first constructed
        /// controller schedules the check.
        /// </summary>
        static LanguageOptionPopupPanelController()
        {
            _itsFirstTime = true;
        }

        internal LanguageOptionPopupPanelController(ref PanelControllerBaseData p_baseData, LanguageOptionPopupSFXCollection p_sfxCollection) : base(ref p_baseData)
        {
            _sfxCollection = p_sfxCollection;
            _currentCamera = Camera.main;
            _optionsProjectManager = SceneContainer.Project.GetElement<OptionsProjectManager>();
            _languageOption = _optionsProjectManager.OptionsContainer.GetElement<LanguageOptionSO>();
            
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();
            // Cleared right after, so every later instance skips the coroutine.
            if(_itsFirstTime)
                SceneContainer.GetElement<Core.Management.Logic.ICoroutinesSceneManager>().StartCoroutine(CheckIfShouldShow(), this);
            _itsFirstTime = false;
        }
        public override void PreActivationLogic()
        {
            // Language buttons preparation
            for (int i = 0; i < _languageOption.Collection.Length; ++i)
            {
                // Copy of the loop index, because a lambda capturing i directly would see the
                // shared loop variable's final value.
                int l_buttonIndex = i;
                // Buttons are added in collection order, so runtime element n stands for language
                // n, which the lookups by option value below depend on.
                var l_runtimeElement = PanelReferences.PanelElements[1].AddRuntimeElement();
                // Shows the language list and hides the info view, so the panel opens on the
                // selection step.
                _languageSelectionElement = PanelReferences.PanelElements[3].Transform;
                _initialInfoElement = PanelReferences.PanelElements[4].Transform;
                _languageSelectionElement.gameObject.SetActive(true);
                _initialInfoElement.gameObject.SetActive(false);
                // The label is filled whenever the entry hands its name to the callback.
                _languageOption.Collection[i].GetName(name => l_runtimeElement.GetComponentInChildren<TextMeshProUGUI>().text = name);
                var l_button = l_runtimeElement.GetComponent<Button>();
                l_button.onClick.AddListener(() => ClickedLanguageButtonHandler(l_buttonIndex, l_button));
            }
            // Clicking the stored language's button re-sets that value, plays the select sound and
            // gives the button focus.
            PanelReferences.PanelElements[1].RuntimeElements[_languageOption.GetValue()].GetComponent<Button>().onClick.Invoke();
            Button l_confirmButton = PanelReferences.PanelElements[2].GetReference<Button>("Confirm_Button");
            l_confirmButton.onClick.RemoveAllListeners();
            l_confirmButton.onClick.AddListener(ShowInitialInfo);
            
            // Subscribed here and removed in DeactivationLogic, so navigation drives this list
            // only between activation and deactivation.
            _inputSceneManager.UiInputLayout.Navigation.OnPerformed += SelectOptionAtIndex;
            base.PreActivationLogic();
        }
        public override void DeactivationLogic()
        {
            _inputSceneManager.UiInputLayout.Navigation.OnPerformed -= SelectOptionAtIndex;
            _optionsProjectManager.SaveOptions();
        }

        #region Input Logic
        private void SelectOptionAtIndex(Vector2 p_value)
        {
            // Positive y moves to the previous entry and anything else, including 0, to the next:
            // with value 2, y = 1 gives 1 and y = -1 gives 3.
            int l_index = p_value.y > 0 ? _languageOption.GetValue() - 1 : _languageOption.GetValue() + 1;
            // Clamped to the button range: with 4 languages, -1 becomes 0 and 4 becomes 3, so the
            // click re-selects the edge entry.
            l_index = Math.Clamp(l_index, 0, PanelReferences.PanelElements[1].RuntimeElements.Count - 1);
            PanelReferences.PanelElements[1].RuntimeElements[l_index].GetComponent<Button>().onClick.Invoke();
        }
        #endregion
        
        #region Helper Logic
        private void ShowInitialInfo()
        {
            // The null-conditional skips the sound when no confirm sound is assigned.
            _sfxCollection.ConfirmButtonSFX?.Post(_currentCamera.gameObject);
            _languageSelectionElement.gameObject.SetActive(false);
            _initialInfoElement.gameObject.SetActive(true);
            
            Button l_confirmButton = PanelReferences.PanelElements[4].GetReference<Button>("Confirm_Button");
            // Cleared before adding, so confirming the first step again does not stack extra hide
            // handlers.
            l_confirmButton.onClick.RemoveAllListeners();
            l_confirmButton.onClick.AddListener(() =>
            {
                _sfxCollection.ConfirmButtonSFX?.Post(_currentCamera.gameObject);
                ShowHidePanel(false, false);
            });
        }

        /// <summary>
        /// Shared by mouse clicks, the initial selection and navigation: it plays the select sound,
        /// stores the index in the option, then focuses the button.
        /// </summary>
        private void ClickedLanguageButtonHandler(int p_index, Button p_button)
        {
            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            _languageOption.SetValue(p_index);
            p_button.Select();
        }

        private IEnumerator CheckIfShouldShow()
        {
            // Real-time wait, so a zero time scale does not stall it.
            yield return new WaitForSecondsRealtime(.8f);
            // Waits for the options while they are still initializing, and calls the handler at once
            // otherwise; the handler then checks FileNotFound.
            if (!_optionsProjectManager.Initialized)
                _optionsProjectManager.OnFinishedInitializing += OptionsFinishedInitializingHandler;
            else
                OptionsFinishedInitializingHandler();
        }

        private void OptionsFinishedInitializingHandler()
        {
            // Unsubscribes first so a later finish event does not run this again; when it is
            // called directly there is nothing subscribed to remove.
            _optionsProjectManager.OnFinishedInitializing -= OptionsFinishedInitializingHandler;
            // The picker appears only when the manager found no options file.
            if (_optionsProjectManager.FileNotFound)
                ShowHidePanel(true, true);
        }
        #endregion
    }
}
