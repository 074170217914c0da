/*
 * Declares the panel's reference to the options project manager.
 */
using ElleLia.VF.Options.Logic;

namespace ElleLia.VF.Options.Presentation
{
    public partial class MenuRequirementsWarningPanel
    {
        private readonly OptionsProjectManager _optionsProjectManager;
    }
}
