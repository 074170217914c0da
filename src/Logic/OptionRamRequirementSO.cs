/*
 * Requirement asset that passes when installed system memory reaches a gigabyte threshold set in
 * the asset.
 */
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Requirements/Ram Requirement")]
    public sealed class OptionRamRequirementSO : OptionRequirementSO
    {
        private const int MEGABYTE_TO_GIGABYTE = 1024;
        [SerializeField] private float _ramGigabytes;
        public override bool Passed()
        {
            // SystemInfo reports megabytes, so for example 16384 / 1024 = 16 GB, which passes a
            // threshold of 16 and fails one of 16.5.
            float l_ramGigabytes = SystemInfo.systemMemorySize * 1.0f / MEGABYTE_TO_GIGABYTE;
            return l_ramGigabytes >= _ramGigabytes;
        }
    }
}
