/*
 * Checks the options save file across launches: a first launch writes the defaults, later launches
 * load the saved values, and files of another version or unreadable files are handled when
 * loading. Between a Quit and the next Launch the tests edit the file on disk, and Saved reads a
 * value back from it.
 */
using System.IO;
using ElleLia.VF.Options.Example;
using System.Text.RegularExpressions;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Options.Tests
{
    public class OptionsFileTests : WorldTest
    {
        [Fact]
        public void AFirstLaunchAppliesTheDefaultsAndWritesANewFile()
        {
            var l_world = Launch();

            // FileNotFound marks a launch that found no file; the default FOV of 70 is both
            // applied and written.
            Assert.True(l_world.Manager.FileNotFound);
            Assert.Equal(70, l_world.PlayerCamera.m_Lens.FieldOfView);
            Assert.Equal(70, Saved(l_world, "fov").GetSingle());
        }

        [Fact]
        public void ALaterLaunchLoadsAndAppliesTheSavedValues()
        {
            var l_world = Launch();
            l_world.Get<FovOptionSO>().SetValue(85);
            l_world.Get<InvertMouseYOptionSO>().SetValue(true);
            l_world.Manager.SaveOptions();

            l_world = Relaunch(l_world);

            Assert.False(l_world.Manager.FileNotFound);
            Assert.Equal(85, l_world.PlayerCamera.m_Lens.FieldOfView);
            Assert.True(l_world.Movement.MouseYInverted);
        }

        [Theory]
        [InlineData("\"Version\": 1", 85)]
        [InlineData("\"Version\": 3", 70)]
        [InlineData("not a file", 70)]
        public void AnOlderFileIsUpgradedThenLoadedAndANewerOrUnreadableOneGivesWayToDefaults(string p_header, float p_expectedFov)
        {
            var l_world = Launch();
            l_world.Get<FovOptionSO>().SetValue(85);
            l_world.Manager.SaveOptions();
            l_world.Quit();
            // The file is written with Version 2, and that header is swapped for an older one, a
            // newer one or one that cannot be read.
            File.WriteAllText(l_world.SaveFilePath, Regex.Replace(File.ReadAllText(l_world.SaveFilePath), "\"Version\": 2", p_header));

            l_world = Launch();

            // Version 1 is upgraded and keeps 85, while version 3 and the unreadable file give the
            // default 70; every case leaves a Version 2 file holding the value that was applied.
            Assert.Equal(p_expectedFov, l_world.PlayerCamera.m_Lens.FieldOfView);
            Assert.Contains("\"Version\": 2", File.ReadAllText(l_world.SaveFilePath));
            Assert.Equal(p_expectedFov, Saved(l_world, "fov").GetSingle());
        }

        [Fact]
        public void ASavedIndexPastTheCollectionLoadsAsItsLastEntry()
        {
            var l_world = Launch();
            l_world.Quit();
            // Rewrites the antialiasing value under key 0 from 2 to 9, past its four entries,
            // whose last index is 3.
            File.WriteAllText(l_world.SaveFilePath, Regex.Replace(File.ReadAllText(l_world.SaveFilePath), "(\"options.antialiasing\": \\{\\s*\"0\": )2", "${1}9"));

            l_world = Launch();

            Assert.Equal(3, l_world.Get<AntialiasingOptionSO>().GetValue());
        }

        [Fact]
        public void ASaveAskedForDuringBackgroundWorkRunsAfterIt()
        {
            var l_world = Launch();
            var l_fov = l_world.Get<FovOptionSO>();
            l_fov.SetValue(80);
            l_world.Manager.SaveOptions();
            l_fov.SetValue(90);
            // The second save is asked for while the first may still be running, and the file must
            // end with the later value, 90.
            l_world.Manager.SaveOptions();

            Assert.True(l_world.RunUntilLoaded());
            Assert.Equal(90, Saved(l_world, "fov").GetSingle());
        }

        [Fact]
        public void LeavingTheMainMenuSaves()
        {
            var l_world = Launch();
            var l_menu = l_world.Panel<MenuMenuUIPanelController>();
            l_menu.ShowHidePanel(true);
            l_world.Get<FovOptionSO>().SetValue(95);

            // Hiding the main menu panel triggers the save without any SaveOptions call.
            l_menu.ShowHidePanel(false);

            Assert.True(l_world.RunUntilLoaded());
            Assert.Equal(95, Saved(l_world, "fov").GetSingle());
        }

        [Fact]
        public void QuittingWaitsForTheFirstSaveAndTheSceneStartsAfterIt()
        {
            var l_world = World.Start(Folder);

            // Before the options load, the camera still has its value from the scene, 60.
            Assert.Equal(60, l_world.PlayerCamera.m_Lens.FieldOfView);
            Application.Quit();
            // The quit is held back while the first save is pending.
            Assert.False(Application.isQuitting);

            Assert.True(l_world.RunUntil(() => Application.isQuitting));
            Assert.True(File.Exists(l_world.SaveFilePath));
            Assert.True(l_world.RunUntilLoaded());
            // Loading finishes after the quit, and only then is the FOV of 70 applied.
            Assert.Equal(70, l_world.PlayerCamera.m_Lens.FieldOfView);
        }
    }
}
