// Stand-in for the KWS water asset: a water object with the settings the water option copies from
// its presets. Nothing is rendered; the first Update initializes the water.
using UnityEngine;

namespace KWS
{
    public static class FFT_GPU
    {
        public enum SizeSetting { Size_32 = 32, Size_64 = 64, Size_128 = 128, Size_256 = 256, Size_512 = 512 }
    }

    public sealed class WaterSystem : MonoBehaviour
    {
        public enum ScreenSpaceReflectionResolutionQualityEnum { Low, Medium, High, Ultra }
        public enum RefractionModeEnum { Simple, PhysicalAproximationIOR }
        public enum ShorelineFoamQualityEnum { Low, Medium, High, Ultra }
        public enum VolumetricLightResolutionQualityEnum { Low, Medium, High, Ultra }
        public enum VolumetricLightFilterEnum { Bilateral, Gaussian }
        public enum WaterMeshQualityEnum { VeryLow, Low, Medium, High, VeryHigh }

        public sealed class WaterSettings
        {
            public FFT_GPU.SizeSetting FFT_SimulationSize;
            public bool UseScreenSpaceReflection;
            public ScreenSpaceReflectionResolutionQualityEnum ScreenSpaceReflectionResolutionQuality;
            public bool UseAnisotropicReflections;
            public RefractionModeEnum RefractionMode;
            public bool UseRefractionDispersion;
            public bool UseShorelineRendering;
            public ShorelineFoamQualityEnum ShorelineFoamLodQuality;
            public bool UseShorelineFoamFastMode;
            public bool UseVolumetricLight;
            public VolumetricLightResolutionQualityEnum VolumetricLightResolutionQuality;
            public int VolumetricLightIteration;
            public VolumetricLightFilterEnum VolumetricLightFilter;
            public int CausticTextureSize;
            public int CausticActiveLods;
            public WaterMeshQualityEnum WaterMeshQualityInfinite;
            public int OceanDetailingFarDistance;
        }

        public WaterSettings Settings = new WaterSettings();
        public bool IsWaterInitialized { get; private set; }

        public int ForcedSettingsUpdates { get; private set; }

        public void Update() => IsWaterInitialized = true;

        public void ForceUpdateWaterSettings() => ForcedSettingsUpdates++;
    }
}
