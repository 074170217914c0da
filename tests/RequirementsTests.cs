/*
 * Checks that requirement warnings follow the chosen graphics quality entry and the reported
 * hardware, and that each hardware requirement compares against its limit as expected.
 */
using ElleLia.VF.Options.Example;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.Options.Presentation;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Options.Tests
{
    public class RequirementsTests : WorldTest
    {
        [Fact]
        public void TheWarningsFollowTheRequirementsOfTheChosenEntries()
        {
            var l_world = Launch();
            var l_warning = l_world.Panel<MenuRequirementsWarningPanel>();
            var l_optionsWarning = l_world.Panel<OptionsPanelController>().PanelReferences.PanelElements[0].GetReference<Transform>("RequirementsWarning").gameObject;
            var l_quality = l_world.Get<GraphicsQualityOptionSO>();
            Assert.False(l_warning.IsShown);

            // Entry 3 fails a requirement on the default hardware, showing both the menu warning
            // and the one inside the options panel; entry 2 clears both.
            l_quality.SetValue(3);
            Assert.True(l_warning.IsShown);
            Assert.True(l_optionsWarning.activeSelf);

            l_quality.SetValue(2);
            Assert.False(l_warning.IsShown);
            Assert.False(l_optionsWarning.activeSelf);

            // With an Intel Arc device reported, entry 1 fails too, so its requirement depends on
            // the graphics card.
            SystemInfo.graphicsDeviceVendor = "Intel Corporation";
            SystemInfo.graphicsDeviceName = "Intel(R) Arc(TM) A770 Graphics";
            l_quality.SetValue(1);
            Assert.True(l_warning.IsShown);
        }

        [Fact]
        public void TheLimitIsInclusiveAndOnlyAnIntelArcCardFails()
        {
            var l_vram = World.Set(ScriptableObject.CreateInstance<OptionVRamRequirementSO>(), "_vramGigabytes", 8f);
            var l_ram = World.Set(ScriptableObject.CreateInstance<OptionRamRequirementSO>(), "_ramGigabytes", 16f);
            // 8 GB is 8192 MB, so equal VRAM passes; 16 GB is 16384 MB, so 16383 MB fails by one.
            SystemInfo.graphicsMemorySize = 8192;
            SystemInfo.systemMemorySize = 16383;
            Assert.True(l_vram.Passed());
            Assert.False(l_ram.Passed());

            SystemInfo.graphicsDeviceVendor = "Intel Corporation";
            // A UHD name passes while an Arc name fails, even when it is spelled in capitals as
            // ARC.
            SystemInfo.graphicsDeviceName = "Intel(R) UHD Graphics 770";
            Assert.True(IsGoodGraphicsCardRequirement.Passed());
            SystemInfo.graphicsDeviceName = "Intel(R) ARC(TM) A380";
            Assert.False(IsGoodGraphicsCardRequirement.Passed());
        }
    }
}
