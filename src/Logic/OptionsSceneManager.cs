/*
 * Connects the options system to each scene. It forwards the menu panel's save request to the
 * project manager. It then initializes the scene-scoped options and reloads the saved options. If
 * the project save controller is busy when the scene initializes, both steps are deferred and run
 * from TickElement on the first tick the controller is idle.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save;
using ElleLia.VF.UI.Presentation;

namespace ElleLia.VF.Options.Logic
{
    public class OptionsSceneManager : LogicManager<ISceneContainer>, IOptionsSceneManager
    {
        private readonly OptionsProjectManager _optionsProjectManager;
        private readonly IUiSceneManager _uiSceneManager;
        
        private bool _waitingForInitialize;

        public OptionsSceneManager(ISceneContainer p_sceneContainer) : base(p_sceneContainer)
        {
            // Fetched as the concrete manager type, which exposes the internal save controller
            // used to test for background work.
            _optionsProjectManager = Container.Project.GetElement<OptionsProjectManager>();
        }

        public void InitializeElement()
        {
            MenuMenuUIPanelController menuMenuUIPanelController = Container.GetElement<IUiSceneManager>().GetPanel<MenuMenuUIPanelController>();
            // Scenes without this panel simply get no save hook.
            if (menuMenuUIPanelController != null)
            {
                menuMenuUIPanelController.OnSaveOptions += _optionsProjectManager.SaveOptions;
            }

            // Initialization is postponed rather than started alongside an ongoing save or load.
            if (_optionsProjectManager.OptionsSaveController.IsWorkingInBackground())
            {
                _waitingForInitialize = true;
                return;
            }
            
            // Scene options are initialized before the load, so LoadOption finds the scene's
            // resources, e.g. the keybind option matches saved overrides against the actions it
            // just resolved.
            _optionsProjectManager.OptionsContainer.InitializeSceneOptions(Container);
            _optionsProjectManager.LoadOptions();
        }

        public void TickElement()
        {
            // Runs the deferred initialization once, on the first tick the controller is idle.
            if (_waitingForInitialize && _optionsProjectManager.OptionsSaveController.IsWorkingInBackground() == false)
            {
                _waitingForInitialize = false;
                
                _optionsProjectManager.OptionsContainer.InitializeSceneOptions(Container);
                _optionsProjectManager.LoadOptions();
            }
        }
    }
}
