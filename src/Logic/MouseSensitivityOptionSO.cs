/*
 * Sets mouse sensitivity on the player's movement manager, within a serialized range and with a
 * serialized default of 1. The manager is fetched once a player exists, either immediately in
 * InitializeOption or later through the project container's OnSetPlayer event.
 * SetPlayerContainerHandler applies the stored value as soon as the manager is found.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Movement.Logic;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Mouse Sensitivity Definition")]
    class MouseSensitivityOptionSO: SceneOptionSO<float>, ISliderOption<float>
    {
        #region Fields

        /// <summary>
        /// 1 unless changed on the asset; SetDefault uses it.
        /// </summary>
        [SerializeField] private float   _defaultValue = 1f;
        /// <summary>
        /// x is the slider minimum and y the maximum; for example, (0.1, 5) gives a slider from 0.1
        /// to 5.
        /// </summary>
        [SerializeField] private Vector2 _valueRange;

        private IProjectContainer         _projectContainer;
        private IMovementPlayerManager    _movementPlayerManager;

        #endregion



        #region Properties

        public float MinValue { get => _valueRange.x; }
        public float MaxValue { get => _valueRange.y; }
        public bool ShowPercentage { get => true; }

        public bool NormalizePercentage { get => false; }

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

        /// <summary>
        /// Because it stays subscribed, this runs again on each later OnSetPlayer and fetches the
        /// manager for the new player.
        /// </summary>
        private void SetPlayerContainerHandler()
        {
            _movementPlayerManager = _projectContainer.Player.GetElement<IMovementPlayerManager>(true);
            ApplyValue();
        }
        public override void ApplyValue()
        {
            // Values applied before the player is set are kept and pushed once it is set.
            if(_movementPlayerManager != null)
            {
                _movementPlayerManager.SetMouseSensitivity(Value);
            }
        }
        
        public override void SetDefault()
        {
            SetValue(_defaultValue);
        }

        public override bool HasValue(float p_value)
        {
            // Approximate comparison treats values that differ only by float rounding as equal.
            return Mathf.Approximately(p_value, Value);
        }

        public override List<OptionRequirementSO> GetOptionRequirements()
        {
            return null;
        }

        #endregion
    }
}
