/*
 * Drives post-exposure on the volume returned by OptionsVolume.GetVolume, through a slider from -2
 * to 2. InitializeOption finds or adds a ColorAdjustments override on that volume's profile and
 * keeps it. ApplyValue writes the current value into postExposure, so it does nothing until a
 * scene has been initialized.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Logic;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Brightness Option")]
    class BrightnessOptionSO : SceneOptionSO<float>, ISliderOption<float>
    {
        #region Fields

        private ColorAdjustments _colorAdjustments;

        #endregion


        #region Properties

        public float MinValue { get => -2f; }
        public float MaxValue { get => 2f; }
        public bool ShowPercentage { get => true; }
        public bool NormalizePercentage { get => true; }

        #endregion

        #region Methods

        public sealed override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            Volume volume = OptionsVolume.GetVolume();

            // An existing ColorAdjustments component is reused as it is. A new one is created with
            // only post-exposure overridden, so contrast, saturation, color filter and hue shift
            // still come from other volumes.
            if (!volume.profile.TryGet(out _colorAdjustments))
            {
                _colorAdjustments = volume.profile.Add<ColorAdjustments>(false);

                _colorAdjustments.postExposure.overrideState = true;
                _colorAdjustments.contrast.overrideState     = false;
                _colorAdjustments.saturation.overrideState   = false;
                _colorAdjustments.colorFilter.overrideState  = false;
                _colorAdjustments.hueShift.overrideState     = false;
            }
        }

        public override void ApplyValue()
        {
            if (_colorAdjustments != null)
            {
                _colorAdjustments.postExposure.value = Value;
            }
        }

        public override void SetDefault()
        {
            // Zero post-exposure leaves scene brightness unchanged.
            SetValue(0f);
        }

        public override bool HasValue(float p_value)
        {
            // Approximate comparison treats values that differ only by float rounding as equal.
            return Mathf.Approximately(Value, p_value);
        }

        public override List<OptionRequirementSO> GetOptionRequirements()
        {
            return null;
        }

        #endregion
    }
}
