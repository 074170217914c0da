/*
 * Sets compendium toggling on the scene's tutorial manager. The default comes from the serialized
 * _default field. The manager is looked up for each scene, so in scenes without one the value is
 * stored but not applied.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Tutorial.Logic;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Compendium Toggle Definition")]
    class CompendiumToggleOptionSO: SceneOptionSO<bool>, IToggleOption
    {
        #region Fields

        [SerializeField] private bool _default;

        private ITutorialSceneManager _tutorialSceneManager;

        #endregion


        #region Methods

        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            // ApplyValue guards against this lookup yielding null.
            _tutorialSceneManager = p_sceneContainer.GetElement<ITutorialSceneManager>(false);
        }

        public override void ApplyValue()
        {
            if(_tutorialSceneManager != null)
            {
                // The current value is pushed on each apply; when no manager was found, the value
                // is only kept.
                _tutorialSceneManager.SetCompendiumToggling(Value);
            }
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
