/*
 * Checks the container of option assets: adding an option it already holds is refused, lookups by
 * type find the launched options, and project options and scene options are applied by separate
 * calls.
 */
using System;
using ElleLia.VF.Options.Logic;
using Xunit;

namespace ElleLia.VF.Options.Tests
{
    public class OptionsContainerTests : WorldTest
    {
        [Fact]
        public void ADuplicateIsRefusedAndALookupByTypeFindsTheOption()
        {
            var l_world = Launch();
            var l_container = l_world.Manager.OptionsContainer;
            var l_fov = l_world.Get<FovOptionSO>();

            // The launched world's container already holds the FOV option, so adding it again
            // returns false.
            Assert.False(l_container.AddElement(l_fov));
            Assert.Same(l_fov, l_container.GetElement<FovOptionSO>());
            Assert.Equal(2, l_container.GetAllElements<AudioVolumeOptionSO>().Length);
            Assert.Throws<NullReferenceException>(() => new OptionsContainer().GetAllElements<FovOptionSO>());
        }

        [Fact]
        public void ProjectAndSceneOptionsAreInitializedAndAppliedInTheirOwnSets()
        {
            var l_world = Launch();
            var l_container = new OptionsContainer();
            var l_fov = l_world.Get<FovOptionSO>();
            var l_master = l_world.Get<AudioVolumeOptionSO>();
            l_container.AddElement(l_fov);
            l_container.AddElement(l_master);
            l_fov.SetValue(90, false);
            l_master.SetValue(25, false);

            l_container.InitializeProjectOptions(l_world.Project);
            // Project initialization applies the master volume to the sound engine but leaves the
            // FOV at 70; only the scene call applies 90.
            Assert.Equal(25, AkSoundEngine.GetRTPCValue("Master_Volume"));
            Assert.Equal(70, l_world.PlayerCamera.m_Lens.FieldOfView);

            l_container.InitializeSceneOptions(l_world.Scene);
            Assert.Equal(90, l_world.PlayerCamera.m_Lens.FieldOfView);
        }
    }
}
