/*
 * Popup that asks the player whether to enable compendium toggling before a new game begins. The
 * constructor resolves the compendium toggle option through the project's options manager. Each
 * activation rewires the yes and no buttons so they set that option to true or false and then
 * raise the start-new-game request. Deactivation saves the options.
 */
using System;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
    public partial class CompendiumTogglePopupPanelController : PanelController, IMenuStartGameRequester
    {
        /// <summary>
        /// Raised after either button has set the toggle value, so subscribers see the chosen
        /// value.
        /// </summary>
        public event Action OnStartNewGameRequest;
        
        internal CompendiumTogglePopupPanelController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            // Both lookups run once at construction, so the buttons always act on the same option
            // instance.
            _optionsProjectManager = SceneContainer.Project.GetElement<OptionsProjectManager>();
            _compendiumToggle = _optionsProjectManager.OptionsContainer.GetElement<CompendiumToggleOptionSO>();
        }
        public override void PreActivationLogic()
        {
            _yesButton = PanelReferences.PanelElements[1].GetReference<Button>("Yes_Button");
            _noButton = PanelReferences.PanelElements[1].GetReference<Button>("No_Button");
            // Listeners are cleared before adding, so repeated activations do not stack handlers
            // and apply the choice more than once.
            _yesButton.onClick.RemoveAllListeners();
            _yesButton.onClick.AddListener(EnableCompendiumTogglingAndStartGame);
            _noButton.onClick.RemoveAllListeners();
            _noButton.onClick.AddListener(DisableCompendiumTogglingAndStartGame);
            
            base.PreActivationLogic();
        }
        public override void DeactivationLogic()
        {
            // Saves the options, including whichever toggle value a button set before the game
            // request.
            _optionsProjectManager.SaveOptions();
        }
        private void EnableCompendiumTogglingAndStartGame()
        {
            _compendiumToggle.SetValue(true);
            StartGame();
        }
        private void DisableCompendiumTogglingAndStartGame()
        {
            _compendiumToggle.SetValue(false);
            StartGame();
        }
        private void StartGame()
        {
            OnStartNewGameRequest?.Invoke();
        }
    }
}
