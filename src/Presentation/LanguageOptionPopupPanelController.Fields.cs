using ElleLia.Core.Input.Logic;
using ElleLia.VF.Options.Logic;
using UnityEngine;

namespace ElleLia.VF.Options.Presentation
{
    /// <summary>
    /// Panel elements: 1 the language buttons (its runtime element is a language button), 2 the
    /// selection's Confirm_Button, 3 the language selection step, 4 the info step with its own
    /// Confirm_Button.
    /// </summary>
    public partial class LanguageOptionPopupPanelController
    {
        private static bool _itsFirstTime;

        private readonly LanguageOptionPopupSFXCollection _sfxCollection;
        private readonly Camera _currentCamera;
        private readonly OptionsProjectManager _optionsProjectManager;
        private readonly LanguageOptionSO _languageOption;
        private readonly IInputSceneManager _inputSceneManager;
        private Transform _languageSelectionElement;
        private Transform _initialInfoElement;
    }
}
