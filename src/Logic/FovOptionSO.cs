/*
 * Sets the field of view of the Cinemachine virtual camera under the player, within a serialized
 * range with a default of 70. The player may appear after the scene starts, so InitializeOption
 * either resolves the camera at once or waits for the project container's OnSetPlayer event. Both
 * paths end in SetPlayerContainerHandler, which finds the camera and applies the stored value.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using Cinemachine;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Fov Definition")]
    class FovOptionSO : SceneOptionSO<float>, ISliderOption<float>
    {
        #region Fields

        [SerializeField] private Vector2 _valueRange;
        [SerializeField] private float   _defaultValue = 70f;

        private IProjectContainer         _projectContainer;
        private CinemachineVirtualCamera  _vCamera;

        #endregion



        #region Properties

        public float MinValue { get => _valueRange.x; }
        public float MaxValue { get => _valueRange.y; }
        public bool ShowPercentage { get => false; }
        public bool NormalizePercentage { get => false;}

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
        /// The handler stays subscribed after it runs, so each later player assignment looks up
        /// that player's camera again. It takes the first virtual camera found among the player's
        /// children.
        /// </summary>
        private void SetPlayerContainerHandler()
        {
            _vCamera = _projectContainer.Player.GameObject.GetComponentInChildren<CinemachineVirtualCamera>();
            ApplyValue();
        }

        public override void ApplyValue()
        {
            // Values applied before the player arrives are replayed when the camera is found.
            if(_vCamera != null)
            {
                _vCamera.m_Lens.FieldOfView = Value;
            }
        }
        
        public override void SetDefault()
        {
            // Falls back to the serialized default, 70 unless changed on the asset.
            SetValue(_defaultValue);
        }

        public override bool HasValue(float p_value)
        {
            // Approximate float comparison, so two values that differ only by rounding count as
            // equal.
            return Mathf.Approximately(p_value, Value);
        }

        public override List<OptionRequirementSO> GetOptionRequirements()
        {
            return null;
        }

        #endregion
    }
}
