/*
 * Sets the TAA quality on the cameras found by the antialiasing option, and shows itself only
 * while that option's mode is temporal antialiasing. It keeps no camera list of its own:
 * ApplyValue walks the antialiasing option's HdCamerasData, which that option fills for each
 * scene, so InitializeOption has nothing to do.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Taa Quality Definition")]
    sealed class AntialiasingTaaQualityOptionSO : CollectionSceneOption<AntialiasingTaaQualityData>
    {
        #region Fields

        [SerializeField] private AntialiasingOptionSO _antialiasingOption;

        #endregion

        #region Methods

        internal override void Init(IProjectContainer p_projectContainer, IOptionsContainer p_container,
                                    Core.Save.Logic.SaveController p_saveController)
        {
            base.Init(p_projectContainer, p_container, p_saveController);

            // Subscribing and then evaluating once keeps visibility correct both now and after
            // every later antialiasing change.
            _antialiasingOption.OnSetValue += OnAntialiasingChanged;
            OnAntialiasingChanged();
        }

        public sealed override void InitializeOption(ISceneContainer p_sceneContainer)
        {
        }

        public sealed override void ApplyValue()
        {
            foreach (HDAdditionalCameraData data in _antialiasingOption.HdCamerasData)
            {
                data.TAAQuality = CurrentElement.TaaQuality;
            }
        }

        private void OnAntialiasingChanged()
        {
            // Only TemporalAntialiasing makes this option visible; any other mode hides it.
            IsVisible = _antialiasingOption.CurrentElement.AntialiasingMode ==
                        HDAdditionalCameraData.AntialiasingMode.TemporalAntialiasing;
        }

        #endregion
    }
}
