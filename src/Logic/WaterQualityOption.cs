/*
 * Pushes the selected water quality preset into every WaterSystem found in the scene.
 * InitializeOption collects the water systems once per scene initialisation, so systems created
 * afterwards are not touched, and before it runs the list is empty and applying does nothing.
 * ApplyValue copies every field of the chosen WaterQualityData onto each system's settings, runs
 * the system's Update, and forces a settings reload on systems that are already initialised.
 * WaterQualityData only stores preset values and exposes them read-only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.ResourceManagement.AsyncOperations;
using KWS;
using static KWS.FFT_GPU;
using static KWS.WaterSystem;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;


namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Water Quality Definition")]
    internal sealed class WaterQualityOptionSO : CollectionSceneOption<WaterQualityData>
    {
        /// <summary>
        /// Starts empty rather than null, so ApplyValue loops over nothing before InitializeOption
        /// has run.
        /// </summary>
        private WaterSystem[] _waterOnScene = Array.Empty<WaterSystem>();

        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            // Replaces any list from a previous scene. FindObjectsOfType skips inactive objects by
            // default, so water that is disabled at this point is left out.
            _waterOnScene = UnityEngine.Object.FindObjectsOfType<WaterSystem>();
        }

        public override void ApplyValue()
        {
            foreach (WaterSystem waterSystem in _waterOnScene)
            {
                // Every setting below is overwritten from the preset, so switching presets leaves
                // no value from the previous one behind.
                waterSystem.Settings.FFT_SimulationSize = CurrentElement.WavesDetailing;

                waterSystem.Settings.UseScreenSpaceReflection = CurrentElement.UseScreenSpace;
                waterSystem.Settings.ScreenSpaceReflectionResolutionQuality = CurrentElement.ScreenSpaceResolution;
                waterSystem.Settings.UseAnisotropicReflections = CurrentElement.AnisotropicReflection;

                waterSystem.Settings.RefractionMode = CurrentElement.RefractionMode;
                waterSystem.Settings.UseRefractionDispersion = CurrentElement.UseDispersion;

                waterSystem.Settings.UseShorelineRendering = CurrentElement.UseShoreline;
                waterSystem.Settings.ShorelineFoamLodQuality = CurrentElement.ShorelineQuality;
                waterSystem.Settings.UseShorelineFoamFastMode = CurrentElement.ShorelineUseFastMode;

                waterSystem.Settings.UseVolumetricLight = CurrentElement.UseVolumetricLight;
                waterSystem.Settings.VolumetricLightResolutionQuality = CurrentElement.VolumetricLightResolution;
                waterSystem.Settings.VolumetricLightIteration = CurrentElement.VolumetricIterations;
                waterSystem.Settings.VolumetricLightFilter = CurrentElement.FilterMode;

                // Caustic texture size and cascade count are plain ints from the preset, copied
                // unchanged with no range check.
                waterSystem.Settings.CausticTextureSize = CurrentElement.CausticTextureSize;
                waterSystem.Settings.CausticActiveLods = CurrentElement.CausticCascades;

                // Mesh quality and far detailing distance are also taken as given; no clamping
                // happens here.
                waterSystem.Settings.WaterMeshQualityInfinite = CurrentElement.MeshQuality;
                waterSystem.Settings.OceanDetailingFarDistance = CurrentElement.MeshDetailingFarDistance;

                // Runs after all settings are written, so the update sees the new preset values.
                waterSystem.Update();

                if (waterSystem.IsWaterInitialized)
                    waterSystem.ForceUpdateWaterSettings();
            }
        }
    }


    /// <summary>
    /// One water quality preset. Every field is set in the inspector and read only through the
    /// properties below, which ApplyValue maps one to one onto the water settings.
    /// </summary>
    [Serializable]
    internal struct WaterQualityData : ICollectionOptionElement
    {
        [SerializeField] private LocalizedString _qualityName;
        [SerializeField] private List<OptionRequirementSO> _requirements;

        [SerializeField] private SizeSetting _wavesDetailing;
        [SerializeField] private bool _useScreenSpace;
        [SerializeField] private ScreenSpaceReflectionResolutionQualityEnum _screenSpaceResolution;
        [SerializeField] private bool _anisotropicReflection;
        [SerializeField] private RefractionModeEnum _refractionMode;
        [SerializeField] private bool _useDispersion;
        [SerializeField] private bool _useShoreline;
        [SerializeField] private ShorelineFoamQualityEnum _shorelineQuality;
        [SerializeField] private bool _shorelineUseFastMode;
        [SerializeField] private bool _useVoluemtricLight;
        [SerializeField] private VolumetricLightResolutionQualityEnum _volumetricLightResolution;
        [SerializeField] private int _volumetricIterations;
        [SerializeField] private VolumetricLightFilterEnum _filterMode;
        [SerializeField] private int _causticTextureSize;
        [SerializeField] private int _causticCascades;
        [SerializeField] private WaterMeshQualityEnum _meshQuality;
        [SerializeField] private int _meshDetailingFarDistance;


        /// <summary>
        /// The name is delivered through the callback once the localized string has loaded
        /// asynchronously.
        /// </summary>
        public void GetName(Action<string> p_returnNameCallback)
        {
            _qualityName.GetLocalizedStringAsync().Completed += (AsyncOperationHandle<string> p_name)
                => p_returnNameCallback.Invoke(p_name.Result);
        }

        public List<OptionRequirementSO> GetRequirements() => _requirements;


        /// <summary>
        /// ApplyValue does not read QualityName; GetName uses the same localized string for the
        /// displayed name.
        /// </summary>
        public LocalizedString QualityName => _qualityName;
        public SizeSetting WavesDetailing => _wavesDetailing;
        public bool UseScreenSpace => _useScreenSpace;
        public ScreenSpaceReflectionResolutionQualityEnum ScreenSpaceResolution => _screenSpaceResolution;
        public bool AnisotropicReflection => _anisotropicReflection;
        public RefractionModeEnum RefractionMode => _refractionMode;
        public bool UseDispersion => _useDispersion;
        public bool UseShoreline => _useShoreline;
        public ShorelineFoamQualityEnum ShorelineQuality => _shorelineQuality;
        public bool ShorelineUseFastMode => _shorelineUseFastMode;
        public bool UseVolumetricLight => _useVoluemtricLight;
        public VolumetricLightResolutionQualityEnum VolumetricLightResolution => _volumetricLightResolution;
        public int VolumetricIterations => _volumetricIterations;
        public VolumetricLightFilterEnum FilterMode => _filterMode;
        public int CausticTextureSize => _causticTextureSize;
        public int CausticCascades => _causticCascades;
        public WaterMeshQualityEnum MeshQuality => _meshQuality;
        public int MeshDetailingFarDistance => _meshDetailingFarDistance;
    }
}
