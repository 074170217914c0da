// Stand-ins of the game's other modules that the options hand their values to: they keep what
// they are given. The menu panel and the start-game requester of the game's UI are here too.
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.UI.Logic;

namespace ElleLia.VF.Movement.Logic
{
    public interface IMovementPlayerManager
    {
        void SetMouseSensitivity(float p_sensitivity);
        void SetMouseYInvert(bool p_invert);
        void SetSprintEffectActivity(bool p_active);
    }

    public sealed class MovementPlayerManager : LogicManager<IPlayerContainer>, IMovementPlayerManager
    {
        public float MouseSensitivity { get; private set; }
        public bool MouseYInverted { get; private set; }
        public bool SprintEffectActive { get; private set; }

        public MovementPlayerManager(IPlayerContainer p_container) : base(p_container) { }

        public void SetMouseSensitivity(float p_sensitivity) => MouseSensitivity = p_sensitivity;
        public void SetMouseYInvert(bool p_invert) => MouseYInverted = p_invert;
        public void SetSprintEffectActivity(bool p_active) => SprintEffectActive = p_active;
    }
}

namespace ElleLia.VF.Tutorial.Logic
{
    public interface ITutorialSceneManager
    {
        void SetCompendiumToggling(bool p_toggling);
    }

    public sealed class TutorialSceneManager : LogicManager<ISceneContainer>, ITutorialSceneManager
    {
        public bool CompendiumToggling { get; private set; }
        public TutorialSceneManager(ISceneContainer p_container) : base(p_container) { }
        public void SetCompendiumToggling(bool p_toggling) => CompendiumToggling = p_toggling;
    }
}

namespace ElleLia.VF.Construction.Logic
{
    public interface IConstructionSceneManager
    {
        void SetTogglingConstructionPanel(bool p_toggling);
    }

    public sealed class ConstructionSceneManager : LogicManager<ISceneContainer>, IConstructionSceneManager
    {
        public bool TogglingConstructionPanel { get; private set; }
        public ConstructionSceneManager(ISceneContainer p_container) : base(p_container) { }
        public void SetTogglingConstructionPanel(bool p_toggling) => TogglingConstructionPanel = p_toggling;
    }
}

namespace ElleLia.VF.Terrain.Logic
{
    public interface ITerrainSceneManager
    {
        UnityEngine.Terrain MainTerrain { get; }
    }

    public sealed class TerrainSceneManager : LogicManager<ISceneContainer>, ITerrainSceneManager
    {
        public UnityEngine.Terrain MainTerrain { get; }
        public TerrainSceneManager(ISceneContainer p_container, UnityEngine.Terrain p_mainTerrain) : base(p_container) => MainTerrain = p_mainTerrain;
    }
}

namespace ElleLia.VF.Save.Logic
{
    public interface ISaveSceneManager
    {
        void SetAutosaveTime(float p_seconds);
    }

    public sealed class SaveSceneManager : LogicManager<ISceneContainer>, ISaveSceneManager
    {
        public float AutosaveSeconds { get; private set; }
        public SaveSceneManager(ISceneContainer p_container) : base(p_container) { }
        public void SetAutosaveTime(float p_seconds) => AutosaveSeconds = p_seconds;
    }
}

namespace ElleLia.VF.UI.Presentation
{
    public interface IMenuStartGameRequester
    {
        event Action OnStartNewGameRequest;
    }

    /// <summary>
    /// The main menu: leaving it (hiding the panel) asks for the options to be saved.
    /// </summary>
    public sealed class MenuMenuUIPanelController : PanelController
    {
        public event Action OnSaveOptions;

        public MenuMenuUIPanelController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData) { }

        public override void PreDeactivationLogic() => OnSaveOptions?.Invoke();
    }

    public sealed class MenuMenuUIPanelSchemeSO : PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData) =>
            new MenuMenuUIPanelController(ref p_baseData);
    }
}
