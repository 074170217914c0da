/*
 * Implements a boolean project option with localized labels for its two states. After the base
 * Init it sets and applies DefaultValue, so the option holds a usable value before any saved value
 * is loaded. It reports no requirements.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Options.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Logic
{
    internal abstract class ToggleProjectOption : ProjectOptionSO<bool>
    {
        [SerializeField] private LocalizedString _falseButtonName;
        [SerializeField] private LocalizedString _trueButtonName;
        [SerializeField] protected bool DefaultValue;
        public LocalizedString FalseButtonName => _falseButtonName;
        public LocalizedString TrueButtonName => _trueButtonName;
        internal override void Init(IProjectContainer p_projectContainer, IOptionsContainer p_container, SaveController p_saveController)
        {
            base.Init(p_projectContainer, p_container, p_saveController);
            // Applies immediately. A value loaded later replaces it without applying, until the
            // manager applies all options.
            SetValue(DefaultValue);
        }

        public override List<OptionRequirementSO> GetOptionRequirements()
        {
            // Null is read by the manager's requirement check as no requirements.
            return default;
        }
    }
}
