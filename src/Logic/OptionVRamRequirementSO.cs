/*
 * Requirement asset that passes when graphics memory reaches a gigabyte threshold set in the
 * asset.
 */
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Requirements/VRAM Requirement")]
    public sealed class OptionVRamRequirementSO : OptionRequirementSO
    {
        private const int MEGABYTE_TO_GIGABYTE = 1024;
        [SerializeField] private float _vramGigabytes;
        public override bool Passed()
        {
            // graphicsMemorySize is in megabytes: 6144 / 1024 = 6 GB, which fails a threshold of 8
            // and passes one of 6.
            float l_vramGigabytes = SystemInfo.graphicsMemorySize * 1.0f / MEGABYTE_TO_GIGABYTE;
            return l_vramGigabytes >= _vramGigabytes;
        }
    }
}
