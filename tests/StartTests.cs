/*
 * Launches the game once and checks that start-up registers every option in the manager's
 * container and applies the defaults: field of view 70, temporal antialiasing on the second camera
 * and quality level 2, with the Display header as the panel's first row.
 */
using System.Linq;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.Options.Presentation;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using Xunit;

namespace ElleLia.VF.Options.Tests
{
    public class StartTests : WorldTest
    {
        [Fact]
        public void TheStartReachesALoadedSceneWithEveryOptionRegisteredAndApplied()
        {
            var l_world = Launch();

            Assert.Equal(l_world.Options.Count, l_world.Manager.OptionsContainer.ElementsSet.Count);
            Assert.Equal(70, l_world.PlayerCamera.m_Lens.FieldOfView);
            Assert.Equal(HDAdditionalCameraData.AntialiasingMode.TemporalAntialiasing, l_world.SecondCamera.GetComponent<HDAdditionalCameraData>().antialiasing);
            Assert.Equal(2, QualitySettings.qualityLevel);
            l_world.Panel<OptionsPanelController>().ShowHidePanel(true);
            Assert.Equal("== Display ==", l_world.ShownRows().First());
        }
    }
}
