/*
 * Turns the sprint effect on or off through the player's movement manager. The manager is
 * available only once the project container has a player, so InitializeOption either fetches it
 * immediately or waits for OnSetPlayer. SetPlayerContainerHandler pushes the stored value as soon
 * as it has the manager.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Movement.Logic;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Sprint Effect Definition")]
    class SprintEffectOptionSO: SceneOptionSO<bool>, IToggleOption
    {
        #region Fields

        [SerializeField] private bool _default;

        private IProjectContainer         _projectContainer;
        private IMovementPlayerManager    _movementPlayerManager;

        #endregion


        #region Methods

        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            _projectContainer = p_sceneContainer.Project;
            // Drops the subscription an earlier scene may have left, so handlers do not pile up.
            _projectContainer.OnSetPlayer -= SetPlayerContainerHandler;

            if (_projectContainer.Player == null)
            {
                _projectContainer.OnSetPlayer += SetPlayerContainerHandler;
            }
            else
            {
                SetPlayerContainerHandler();
            }
        }

        private void SetPlayerContainerHandler()
        {
            // The handler stays subscribed, so each new player gets the manager fetched again and
            // the current toggle applied.
            _movementPlayerManager = _projectContainer.Player.GetElement<IMovementPlayerManager>(true);
            ApplyValue();
        }

        public override void ApplyValue()
        {
            // Before a player exists the manager is null and the call is skipped; the handler
            // applies the value later.
            _movementPlayerManager?.SetSprintEffectActivity(Value);
        }

        public override void SetDefault()
        {
            SetValue(_default);
        }

        public override bool HasValue(bool p_value)
        {
            return p_value == Value;
        }

        public override List<OptionRequirementSO> GetOptionRequirements()
        {
            return null;
        }

        #endregion
    }
}
