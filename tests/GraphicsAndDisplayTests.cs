/*
 * Drives the options panel of a launched world through its rows and checks that each graphics
 * option lands on the scene's cameras, volumes, light, terrain and water, and each display option
 * on the screen and the quality settings. Most tests open a fresh world, press a row's Left or
 * Right button or move its slider through the helpers at the end, then read the engine state or
 * the text the row shows. Shown returns null for a row that is not on screen, which is how the
 * tests check that a row hides. The display tests run on the world's two displays, whose size
 * lists OfferOnDisplay1 can replace.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElleLia.VF.Options.Example;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.Options.Presentation;
using KWS;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData;

namespace ElleLia.VF.Options.Tests
{
    /// <summary>
    /// Graphics options reach the scene and display options the screen, through their rows.
    /// </summary>
    public class GraphicsAndDisplayTests : WorldTest
    {
        #region Graphics options reach the scene
        [Fact]
        public void AntialiasingGoesToEveryHdCameraOfTheScene()
        {
            var l_world = Open();
            Click(l_world, "Antialiasing");
            // One Right click from the starting value lands on SMAA, and both the main and the
            // second camera must carry it.
            Assert.All(Cameras(l_world), p_camera => Assert.Equal(AntialiasingMode.SubpixelMorphologicalAntiAliasing, p_camera.antialiasing));
        }

        [Fact]
        public void TaaQualityGoesToTheCamerasAndItsRowShowsOnlyWithTemporalAntialiasing()
        {
            var l_world = Open();
            Click(l_world, "Antialiasing");
            // Under SMAA the TAA quality row is hidden, so Shown finds no row and returns null.
            Assert.Null(Shown(l_world, "TAA quality"));

            // Left goes back to the starting value, under which the TAA row shows again, so that
            // value is temporal antialiasing; one Right click on the TAA row then gives High.
            Click(l_world, "Antialiasing", "Left");
            Click(l_world, "TAA quality");
            Assert.Equal("TAA quality: High", Shown(l_world, "TAA quality"));
            Assert.All(Cameras(l_world), p_camera => Assert.Equal(TAAQualityLevel.High, p_camera.TAAQuality));
        }

        [Fact]
        public void BrightnessIsThePostExposureOfTheOptionsVolumeWhichOverridesOnlyIt()
        {
            var l_world = Open();
            Slide(l_world, "Brightness", 1.5f);
            // Assert.Single also checks that the options volume's profile holds exactly one
            // ColorAdjustments component.
            var l_adjustments = Assert.Single(OptionsProfile().components.OfType<ColorAdjustments>());
            Assert.Equal(1.5f, l_adjustments.postExposure.value);
            // Only postExposure is overridden, so this volume leaves contrast, saturation, colour
            // filter and hue shift to whatever the scene's other volumes set.
            Assert.Equal(new[] { true, false, false, false, false }, new[] { l_adjustments.postExposure.overrideState, l_adjustments.contrast.overrideState,
                l_adjustments.saturation.overrideState, l_adjustments.colorFilter.overrideState, l_adjustments.hueShift.overrideState });
        }

        [Fact]
        public void GammaIsTheWOfTheOptionsVolumesGammaWhichOverridesOnlyIt()
        {
            var l_world = Open();
            Slide(l_world, "Gamma", -0.25f);
            var l_liftGammaGain = Assert.Single(OptionsProfile().components.OfType<LiftGammaGain>());
            // The slider's value becomes the W of gamma, with X, Y and Z left at 0: -0.25 gives
            // (0, 0, 0, -0.25).
            Assert.Equal(new Vector4(0, 0, 0, -0.25f), l_liftGammaGain.gamma.value);
            // Lift and gain are left without an override, the same way the brightness test leaves
            // the other colour adjustments.
            Assert.Equal(new[] { false, true, false }, new[] { l_liftGammaGain.lift.overrideState, l_liftGammaGain.gamma.overrideState, l_liftGammaGain.gain.overrideState });
        }

        [Fact]
        public void GraphicsQualitySetsTheLevelKeepsTheVSyncAndSwapsTheMainVolumeProfile()
        {
            var l_world = Open();
            Click(l_world, "VSync"); // Half: a count no quality level carries
            Click(l_world, "Graphics quality"); // Ultra
            // The level becomes 3 while vSyncCount stays at the Half value set just before, so the
            // VSync choice survives the level change.
            Assert.Equal((3, 2), (QualitySettings.qualityLevel, QualitySettings.vSyncCount));
            Assert.Same(l_world.UltraProfile, MainVolumeProfile(l_world));

            // A second Right click wraps from Ultra to Low, level 0, and the main volume gets its
            // regular profile back.
            Click(l_world, "Graphics quality"); // Low
            Assert.Equal((0, 2), (QualitySettings.qualityLevel, QualitySettings.vSyncCount));
            Assert.Same(l_world.MainProfile, MainVolumeProfile(l_world));
        }

        [Fact]
        public void ShadowsSetTheMainLightsShadowResolution()
        {
            var l_world = Open();
            Click(l_world, "Shadows");
            // One Right click sets the main light's shadow resolution override to 2048 and turns
            // useOverride on.
            Assert.Equal((2048, true), ShadowResolution(l_world));
        }

        [Fact]
        public void TerrainDetailsSetTheTerrainsDensityAndDistance()
        {
            var l_world = Open();
            Click(l_world, "Terrain details", "Left");
            // One Left click sets both the terrain's detail density, 0.3, and its detail distance,
            // 60.
            Assert.Equal((0.3f, 60f), (l_world.Terrain.detailObjectDensity, l_world.Terrain.detailObjectDistance));
        }

        [Fact]
        public void WaterCopiesThePresetToTheWaterThenForcesItsUpdateOnce()
        {
            var l_world = Open();
            // The count is read first because launching may already have forced updates; the click
            // must add exactly one.
            int l_forced = l_world.Water.ForcedSettingsUpdates;
            Click(l_world, "Water");
            var l_settings = l_world.Water.Settings;
            // Each field of the chosen preset shows up on the water's settings.
            Assert.Equal((FFT_GPU.SizeSetting.Size_256, true, true, true, 6, 1024, 3, WaterSystem.WaterMeshQualityEnum.High, 2000),
                (l_settings.FFT_SimulationSize, l_settings.UseScreenSpaceReflection, l_settings.UseShorelineRendering, l_settings.UseVolumetricLight,
                 l_settings.VolumetricLightIteration, l_settings.CausticTextureSize, l_settings.CausticActiveLods, l_settings.WaterMeshQualityInfinite,
                 l_settings.OceanDetailingFarDistance));
            Assert.Equal(l_forced + 1, l_world.Water.ForcedSettingsUpdates);
        }

        [Fact]
        public void GraphicsValuesComeBackAfterARestart()
        {
            // The values are set on the option assets directly, without the panel, then saved
            // explicitly before the restart.
            var l_world = Launch();
            l_world.Get<AntialiasingOptionSO>().SetValue(1);
            l_world.Get<BrightnessOptionSO>().SetValue(1.5f);
            l_world.Get<GraphicsQualityOptionSO>().SetValue(3);
            l_world.Get<ShadowsQualityOptionSO>().SetValue(0);
            l_world.Manager.SaveOptions();

            l_world = Relaunch(l_world);

            // Index 1 comes back as FXAA on both cameras, quality 3 as the Ultra main profile and
            // shadows index 0 as a 512 override.
            Assert.All(Cameras(l_world), p_camera => Assert.Equal(AntialiasingMode.FastApproximateAntialiasing, p_camera.antialiasing));
            Assert.Equal(1.5f, OptionsProfile().components.OfType<ColorAdjustments>().Single().postExposure.value);
            Assert.Equal(3, QualitySettings.qualityLevel);
            Assert.Same(l_world.UltraProfile, MainVolumeProfile(l_world));
            Assert.Equal((512, true), ShadowResolution(l_world));
        }
        #endregion

        #region Display options
        [Fact]
        public void VSyncSetsTheCountFollowsTheDeviceAtStartShowsTheFpsCapAndIsAppliedAgainOnAMonitorChange()
        {
            var l_world = Open();
            Click(l_world, "VSync");
            Assert.Equal(2, QualitySettings.vSyncCount);
            // The row adds the frame rate that the count gives next to the count's name.
            Assert.Equal("VSync: Half (72 fps)", Shown(l_world, "VSync"));

            Click(l_world, "Window mode");
            QualitySettings.vSyncCount = 0; // changed behind the option's back
            Click(l_world, "Monitor"); // Display 2, 60 Hz
            // Moving to another monitor applies the option again, so the count that was changed
            // behind its back returns to 2.
            Assert.Equal(2, QualitySettings.vSyncCount);
            // Display 2 runs at 60 Hz, so Half shows 60 / 2 = 30 fps.
            Assert.Equal("VSync: Half (30 fps)", Shown(l_world, "VSync"));

            QualitySettings.vSyncCount = 0;
            // A new start reads the device instead of forcing its own value: with the count at 0
            // the row shows Off.
            RunInit(l_world, l_world.Get<VSyncOptionSO>());
            Assert.Equal("VSync: Off", Shown(l_world, "VSync"));
        }

        [Fact]
        public void WindowModeFollowsTheScreenAtStartAndSceneStartAndAppliesTheResolutionWithTheNewMode()
        {
            var l_world = Open();
            Click(l_world, "Resolution", "Left");
            Click(l_world, "Window mode");
            // Switching the mode keeps the 1600x900 picked in windowed mode and applies it
            // together with the borderless mode.
            Assert.Equal((1600, 900, FullScreenMode.FullScreenWindow), (Screen.width, Screen.height, Screen.fullScreenMode));

            Screen.SetResolution(1600, 900, FullScreenMode.ExclusiveFullScreen); // the player switches outside the game
            l_world.Get<WindowModeOptionSO>().InitializeOption(l_world.Scene); // as a scene start does
            // Exclusive fullscreen is shown as Fullscreen, so the option took the screen's mode
            // over the borderless value it held.
            Assert.Equal("Window mode: Fullscreen", Shown(l_world, "Window mode"));

            Screen.SetResolution(1600, 900, FullScreenMode.Windowed);
            // The project start rereads the screen in the same way as the scene start.
            RunInit(l_world, l_world.Get<WindowModeOptionSO>());
            Assert.Equal("Window mode: Windowed", Shown(l_world, "Window mode"));
        }

        [Fact]
        public void ResolutionSetsTheScreenItsSizeIsSavedAndLoadsBackToItsEntryOrTheLastOne()
        {
            var l_world = Open();
            // Windowed mode offers three size presets, one page each.
            Assert.Equal(3, Pages(l_world, "Resolution"));
            Click(l_world, "Resolution", "Left");
            // One Left click from the starting size gives 1600x900, applied in windowed mode.
            Assert.Equal((1600, 900, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
            l_world.Panel<OptionsPanelController>().ShowHidePanel(false); // closing saves

            l_world = Relaunch(l_world);
            // The saved size is restored on the next launch.
            Assert.Equal((1600, 900), (Screen.width, Screen.height));

            l_world.Quit();
            // With the world quit, the saved size is rewritten to 1366x768, which no entry offers.
            File.WriteAllText(l_world.SaveFilePath, File.ReadAllText(l_world.SaveFilePath).Replace("1600", "1366").Replace("900", "768"));
            l_world = Open();
            // A saved size that no entry matches loads as the last entry, 1920x1080, and the
            // screen follows it.
            Assert.Equal("Resolution: 1920x1080", Shown(l_world, "Resolution"));
            Assert.Equal((1920, 1080), (Screen.width, Screen.height));
        }

        [Fact]
        public void MonitorMovesTheWindowExceptInExclusiveFullscreenAndShowsOnlyWhenNotWindowed()
        {
            var l_world = Open();
            // The monitor row is hidden while windowed, the mode the world starts in.
            Assert.Null(Shown(l_world, "Monitor"));

            Click(l_world, "Window mode");
            Assert.Equal("Monitor: Display 1", Shown(l_world, "Monitor"));
            // In borderless mode the click moves the window itself to Display 2.
            Click(l_world, "Monitor");
            Assert.Equal("Monitor: Display 2", Shown(l_world, "Monitor"));
            Assert.Equal("Display 2", Screen.mainWindowDisplayInfo.name);

            // The second Window mode click gives exclusive fullscreen; there the monitor row
            // changes its value but the window stays on Display 2.
            Click(l_world, "Window mode");
            Click(l_world, "Monitor");
            Assert.Equal("Monitor: Display 1", Shown(l_world, "Monitor"));
            Assert.Equal("Display 2", Screen.mainWindowDisplayInfo.name);
        }

        [Fact]
        public void AFullscreenModeListsTheDisplaysSizesOfItsAspectRatio()
        {
            var l_world = Open();
            Click(l_world, "Window mode");
            // Starting at 1920x1080, three Right clicks wrap through Display 1's list of three
            // 16:9 sizes and end where they began.
            Assert.Equal(new[] { "1280x720", "1600x900", "1920x1080" }, Cycle(l_world, "Resolution", 3));

            Click(l_world, "Monitor");
            // Display 2 offers 1920x1080 and 2560x1440, so two clicks go round its list and the
            // screen ends at 1920x1080, still borderless.
            Assert.Equal(new[] { "2560x1440", "1920x1080" }, Cycle(l_world, "Resolution", 2));
            Assert.Equal((1920, 1080, FullScreenMode.FullScreenWindow), (Screen.width, Screen.height, Screen.fullScreenMode));
        }

        [Fact]
        public void ASizeMissingFromTheNewListFallsBackToTheLastAndWithNoMatchingAspectEverySizeIsListed()
        {
            var l_world = Open();
            Click(l_world, "Resolution", "Left");
            Click(l_world, "Window mode");
            Click(l_world, "Monitor"); // Display 2 offers no 1600x900
            // The missing size falls back to the new list's last entry, here 2560x1440, and the
            // screen takes it.
            Assert.Equal("Resolution: 2560x1440", Shown(l_world, "Resolution"));
            Assert.Equal((2560, 1440), (Screen.width, Screen.height));

            Click(l_world, "Monitor");
            // 1280x1024 is 5:4 and 1024x768 is 4:3; the rebuilt list must still hold both.
            OfferOnDisplay1(new Vector2Int(1280, 1024), new Vector2Int(1024, 768));
            Click(l_world, "Window mode"); // Fullscreen: the list is made again
            Assert.Equal(new[] { "1280x1024", "1024x768" }, Cycle(l_world, "Resolution", 2));
        }

        [Fact]
        public void AfterPickingTheLargestOfMoreFullscreenSizesThanWindowedPresetsEveryOptionStillWorks()
        {
            var l_world = Open();
            // Four 16:9 sizes on display 1, one more than the three windowed presets.
            OfferOnDisplay1(new Vector2Int(1024, 576), new Vector2Int(1280, 720), new Vector2Int(1600, 900), new Vector2Int(1920, 1080));
            Click(l_world, "Resolution", "Left");
            Click(l_world, "Window mode"); // Borderless: four sizes, 1600x900 the third
            Assert.Equal(4, Pages(l_world, "Resolution"));

            Click(l_world, "Resolution"); // the fourth and largest
            Assert.Equal((1920, 1080), (Screen.width, Screen.height));
            // The resolution index is now 3, past the windowed presets' last index of 2, and a
            // different row must still respond.
            Click(l_world, "Shadows");
            Assert.Equal((2048, true), ShadowResolution(l_world));
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Launches a world and shows its options panel, so that its rows are on screen for Click
        /// and Shown.
        /// </summary>
        private World Open()
        {
            World l_world = Launch();
            l_world.Panel<OptionsPanelController>().ShowHidePanel(true);
            return l_world;
        }

        /// <summary>
        /// Finds the row by its title, invokes the onClick of its Left or Right button as a press
        /// would, then calls Frame on the world before returning.
        /// </summary>
        private static void Click(World p_world, string p_title, string p_button = "Right")
        {
            World.ChildObject(p_world.RowOf(p_title), p_button).GetComponent<Button>().onClick.Invoke();
            p_world.Frame();
        }

        /// <summary>
        /// Setting a Slider's value raises its onValueChanged when the value changes; unlike Click,
        /// no Frame follows, and the tests assert straight after.
        /// </summary>
        private static void Slide(World p_world, string p_title, float p_value) =>
            World.ChildObject(p_world.RowOf(p_title), "Slider").GetComponent<Slider>().value = p_value;

        /// <summary>
        /// Returns the first shown row that begins with the title and a colon, such as "VSync: Off"
        /// for "VSync", or null when that row is hidden.
        /// </summary>
        private static string Shown(World p_world, string p_title) => p_world.ShownRows().FirstOrDefault(p_row => p_row.StartsWith(p_title + ": "));

        /// <summary>
        /// Counts the child objects under the row's Pages object, one for each value the row
        /// offers.
        /// </summary>
        private static int Pages(World p_world, string p_title) => World.ChildObject(p_world.RowOf(p_title), "Pages").transform.childCount;

        /// <summary>The values the row shows as its right button is clicked that many times.</summary>
        private static List<string> Cycle(World p_world, string p_title, int p_clicks) => Enumerable.Range(0, p_clicks)
            .Select(_ => { Click(p_world, p_title); return Shown(p_world, p_title).Substring(p_title.Length + 2); }).ToList();

        /// <summary>
        /// The HD data of the main and the second camera, in that order.
        /// </summary>
        private static IEnumerable<HDAdditionalCameraData> Cameras(World p_world) =>
            new[] { p_world.MainCamera, p_world.SecondCamera }.Select(p_camera => p_camera.GetComponent<HDAdditionalCameraData>());

        private static VolumeProfile MainVolumeProfile(World p_world) => p_world.MainVolume.GetComponent<Volume>().profile;

        /// <summary>
        /// The volume is found by the object name Options_Volume, so this call fails when the scene
        /// has no object of that name.
        /// </summary>
        private static VolumeProfile OptionsProfile() => GameObject.Find("Options_Volume").GetComponent<Volume>().profile;

        private static (int, bool) ShadowResolution(World p_world)
        {
            // Reads the light's shadowResolution as its override value and whether that override
            // is in use.
            var l_resolution = p_world.MainLight.GetComponent<HDAdditionalLightData>().shadowResolution;
            return (l_resolution.@override, l_resolution.useOverride);
        }

        /// <summary>Runs the option's start again, as the project's start does, on the device as it is now.</summary>
        private static void RunInit(World p_world, OptionSO p_option) =>
            p_option.Init(p_world.Project, p_world.Manager.OptionsContainer, p_world.Manager.OptionsSaveController);

        /// <summary>The start's device, with display 1 (the window's) offering those sizes.</summary>
        private static void OfferOnDisplay1(params Vector2Int[] p_sizes)
        {
            var l_displays = new List<DisplayInfo>();
            // Reads the current layout so that both DisplayInfo entries are passed back unchanged.
            Screen.GetDisplayLayout(l_displays);
            // Keeps the current mode and window size, gives display 1 the sizes passed in and
            // gives display 2 the same two sizes the other tests find on it.
            Screen.SetDevice(0, Screen.fullScreenMode, new Vector2Int(Screen.width, Screen.height),
                (l_displays[0], p_sizes), (l_displays[1], new[] { new Vector2Int(1920, 1080), new Vector2Int(2560, 1440) }));
        }
        #endregion
    }
}
