/*
 * Warning panel that is shown while the options manager reports failed requirements and hidden
 * otherwise. It subscribes to requirement-change notifications in the constructor, applies the
 * current state straight away, and unsubscribes on dispose.
 */
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Options.Logic;

namespace ElleLia.VF.Options.Presentation
{
    public partial class MenuRequirementsWarningPanel : PanelController
    {
        public MenuRequirementsWarningPanel(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            _optionsProjectManager = SceneContainer.Project.GetElement<OptionsProjectManager>();
            _optionsProjectManager.OnChangedRequirements += ChangeRequirementsHandler;
            // Run once immediately so the panel matches the current state before any change event
            // fires.
            ChangeRequirementsHandler();
        }
        public override void OnDispose()
        {
            _optionsProjectManager.OnChangedRequirements -= ChangeRequirementsHandler;
        }


        private void ChangeRequirementsHandler()
        {
            ShowHidePanel(!_optionsProjectManager.PassedRequirements);
        }
    }
}
