/*
 * Implements a boolean scene option with localized labels for its two states. Its default is the
 * serialized DefaultValue, written through SetValue so it is applied and events fire. It reports
 * no requirements.
 */
using System.Collections.Generic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Options.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Logic
{
    internal abstract class ToggleSceneOption : SceneOptionSO<bool>, IToggleOption
    {
        [SerializeField] private LocalizedString _falseButtonName;
        [SerializeField] private LocalizedString _trueButtonName;

        [SerializeField] protected bool DefaultValue;

        public LocalizedString FalseButtonName => _falseButtonName;
        public LocalizedString TrueButtonName => _trueButtonName;

        public override void SetDefault()
        {
            // Goes through SetValue with apply, so resetting takes effect immediately and raises
            // both option events.
            SetValue(DefaultValue);
        }

        public override List<OptionRequirementSO> GetOptionRequirements()
        {
            // Returns null, which the manager treats as an empty requirement list.
            return default;
        }
    }
}
