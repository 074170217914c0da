/*
 * Graphics check that fails only when the vendor name contains "intel" and the device name
 * contains "arc", compared in lower case; every other device passes.
 */
using UnityEngine;
namespace ElleLia.VF.Options.Logic
{
    public static class IsGoodGraphicsCardRequirement
    {
        public static bool Passed()
        {
            if (!SystemInfo.graphicsDeviceVendor.ToLower().Contains("intel"))
                return true;
            if (!SystemInfo.graphicsDeviceName.ToLower().Contains("arc"))
                return true;
            return false;
        }
    }
}
