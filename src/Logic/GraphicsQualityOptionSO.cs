/*
 * Switches Unity's quality level to the selected index, reapplies VSync, and replaces the main
 * volume's profile with the element's override profile. InitializeOption is empty because all of
 * this work is done in ApplyValue.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;
using UnityEngine;
using UnityEngine.Rendering;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Graphics Quality Definition")]
    sealed class GraphicsQualityOptionSO: CollectionSceneOption<GraphicsQuality>
    {
        #region Fields

        [SerializeField] private VSyncOptionSO _vSyncOption;

        #endregion

        #region Methods

        public sealed override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            
        }

        public override void SetDefault()
        {
            base.SetDefault();

             _vSyncOption.ApplyValue();
        }

        public sealed override void ApplyValue()
        {
            // Value is the collection index, so element i must line up with quality level i.
            QualitySettings.SetQualityLevel(Value);

            // A quality level carries its own VSync count, so the VSync option is reapplied right
            // after switching.
            _vSyncOption.ApplyValue();

            GameObject[] mainVolumes = GameObject.FindGameObjectsWithTag("MainVolume");

            if (mainVolumes.Length != 0)
            {
                VolumeProfile profile = CurrentElement.GetOverrideVolumeProfile();
                Volume volume = mainVolumes[0].GetComponent<Volume>();

                // Only the first object tagged MainVolume is changed.
                volume.profile = profile != null ? profile : volume.sharedProfile;
            }
        }

        #endregion
    }
}
