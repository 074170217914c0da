/*
 * Drives the gamma of a LiftGammaGain override on the volume returned by OptionsVolume.GetVolume,
 * through a slider from -0.5 to 0.5. InitializeOption finds or adds the override for each scene.
 * ApplyValue writes the value into it and does nothing before initialization.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Logic;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Gamma Option")]
    class GammaOptionSO : SceneOptionSO<float>, ISliderOption<float>
    {
        #region Fields

        /// <summary>
        /// NonSerialized keeps the scene volume component out of the asset's saved data.
        /// </summary>
        [NonSerialized] LiftGammaGain _liftGammaGain;

        #endregion


        #region Properties

        public float MinValue { get => -0.5f; }
        public float MaxValue { get => 0.5f; }
        public bool ShowPercentage { get => true; }
        public bool NormalizePercentage { get => true; }


        #endregion


        #region Methods

        public sealed override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            Volume volume = OptionsVolume.GetVolume();

            // A component that is found is reused. A new one overrides only gamma, leaving lift
            // and gain to other volumes.
            if (!volume.profile.TryGet(out _liftGammaGain))
            {
                _liftGammaGain = volume.profile.Add<LiftGammaGain>(false);

                _liftGammaGain.gain.overrideState  = false;
                _liftGammaGain.gamma.overrideState = true;
                _liftGammaGain.lift.overrideState  = false;
            }
        }

        public override void ApplyValue()
        {
            if (_liftGammaGain != null)
            {
                // Only the w component carries the value and xyz stay zero; for example, 0.25
                // becomes (0, 0, 0, 0.25). Override also marks the parameter as overridden.
                _liftGammaGain.gamma.Override(new Vector4(0f, 0f, 0f, Value));
            }
        }

        public override void SetDefault()
        {
            SetValue(0f);
        }

        public override bool HasValue(float p_value)
        {
            return Mathf.Approximately(Value, p_value);
        }

        public override List<OptionRequirementSO> GetOptionRequirements()
        {
            return null;
        }

        #endregion
    }
}
