using ElleLia.VF.Options.Logic;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
    /// <summary>
    /// Panel element 1 holds the Yes_Button and the No_Button.
    /// </summary>
    public partial class CompendiumTogglePopupPanelController
    {
        private readonly OptionsProjectManager _optionsProjectManager;
        private readonly CompendiumToggleOptionSO _compendiumToggle;
        private Button _yesButton;
        private Button _noButton;
    }
}
