/*
 * Sets whether the construction panel toggles, on the scene's construction manager, from a bool
 * with a serialized default. The manager is looked up in InitializeOption for each scene, and
 * ApplyValue applies the value only when a manager was found.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Construction.Logic;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Toggle Holding Construction Definition")]
    class TogglingConstructionPanelOptionSO : SceneOptionSO<bool>, IToggleOption
    {
        #region Fields

        [SerializeField] private bool _default;

        private IConstructionSceneManager _constructionSceneManager;

        #endregion


        #region Methods

        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            _constructionSceneManager = p_sceneContainer.GetElement<IConstructionSceneManager>(false);
        }

        public override void ApplyValue()
        {
            // In scenes without a construction manager the call is skipped and the value is only
            // stored.
            _constructionSceneManager?.SetTogglingConstructionPanel(Value);
        }

        public override void SetDefault()
        {
            // The starting state comes from the serialized _default.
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
