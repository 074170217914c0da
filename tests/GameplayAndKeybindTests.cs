/*
 * Exercises the options menu end to end against a launched world. Each test opens a tab by index,
 * drives a row through its slider or its named child buttons as a player would, and checks the
 * system the option feeds: sound engine parameters, the save manager, the player camera and
 * movement, the tutorial and construction managers, and the input actions. Tab 1 holds the volume
 * rows, tab 2 the gameplay rows and tab 3 the keybind rows. Persistence is checked by relaunching
 * the world, and rebinding is driven by simulated key and mouse presses through InputHost.
 */
using ElleLia.VF.Construction.Logic;
using ElleLia.VF.Options.Example;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.Options.Presentation;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Tutorial.Logic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Options.Tests
{
    public static class GameplayAndKeybindTests
    {
        /// <summary>
        /// Slider rows keep their Slider on a child named Slider. Setting value fires
        /// onValueChanged only when the clamped value differs from the current one, so a value
        /// equal to the current one reaches no option.
        /// </summary>
        private static Slider SliderOf(GameObject p_row) => World.ChildObject(p_row, "Slider").GetComponent<Slider>();

        public class GameplayOptions : WorldTest
        {
            [Fact]
            public void EachVolumeSliderSetsItsOwnBusScaledAgainstTheMaximum()
            {
                var l_world = Launch();
                OpenTab(l_world, 1);

                SliderOf(l_world.RowOf("Music volume")).value = 0.25f;

                // The music slider's 0.25 must arrive at Music_Volume as 25, a factor of 100,
                // compared to three decimal places. Master_Volume staying at 80 shows the row
                // drove only its own bus.
                Assert.Equal(25, AkSoundEngine.GetRTPCValue("Music_Volume"), 3);
                Assert.Equal(80, AkSoundEngine.GetRTPCValue("Master_Volume"), 3);
            }

            [Fact]
            public void AutosaveSendsMinutesAsSecondsAndZeroWhenDisabled()
            {
                var l_world = Launch();
                var l_save = (SaveSceneManager)l_world.SceneManager<ISaveSceneManager>();
                OpenTab(l_world, 2);
                GameObject l_row = l_world.RowOf("Autosave");
                // The default 5min is held as 5 × 60 = 300 seconds.
                Assert.Equal(("Autosave: 5min", 300f), (World.Describe(l_row), l_save.AutosaveSeconds));

                // One step left from 5min is Disabled, sent as 0 seconds. Two steps right from
                // there pass 5min and reach 10min, or 600 seconds, so the choices run Disabled,
                // 5min, 10min.
                Click(l_row, "Left");
                Assert.Equal(("Autosave: Disabled", 0f), (World.Describe(l_row), l_save.AutosaveSeconds));

                Click(l_row, "Right");
                Click(l_row, "Right");
                Assert.Equal(("Autosave: 10min", 600f), (World.Describe(l_row), l_save.AutosaveSeconds));
            }

            [Fact]
            public void FieldOfViewSliderSetsThePlayerCameraLens()
            {
                var l_world = Launch();
                OpenTab(l_world, 2);

                SliderOf(l_world.RowOf("Field of view")).value = 90;

                Assert.Equal(90, l_world.PlayerCamera.m_Lens.FieldOfView);
            }

            [Fact]
            public void MouseSensitivitySliderSetsThePlayerMovement()
            {
                var l_world = Launch();
                Assert.Equal(1f, l_world.Movement.MouseSensitivity);
                OpenTab(l_world, 2);

                SliderOf(l_world.RowOf("Mouse sensitivity")).value = 1.5f;

                Assert.Equal(1.5f, l_world.Movement.MouseSensitivity);
            }

            [Fact]
            public void InvertMouseYToggleSetsThePlayerMovement()
            {
                var l_world = Launch();
                OpenTab(l_world, 2);

                // The toggle tests click the button named for the value being left: OffButton
                // turns an off value on, and OnButton turns an on value off. The sprint,
                // compendium and construction tests show this from their asserted defaults.
                Click(l_world.RowOf("Invert mouse Y"), "OffButton");

                Assert.True(l_world.Movement.MouseYInverted);
            }

            [Fact]
            public void SprintEffectToggleSetsThePlayerMovement()
            {
                var l_world = Launch();
                Assert.True(l_world.Movement.SprintEffectActive);
                OpenTab(l_world, 2);

                Click(l_world.RowOf("Sprint effect"), "OnButton");

                Assert.False(l_world.Movement.SprintEffectActive);
            }

            [Fact]
            public void CompendiumToggleSetsTheTutorialSceneManager()
            {
                var l_world = Launch();
                var l_tutorial = (TutorialSceneManager)l_world.SceneManager<ITutorialSceneManager>();
                Assert.True(l_tutorial.CompendiumToggling);
                OpenTab(l_world, 2);

                Click(l_world.RowOf("Compendium toggling"), "OnButton");

                Assert.False(l_tutorial.CompendiumToggling);
            }

            [Fact]
            public void ConstructionToggleSetsTheConstructionSceneManager()
            {
                var l_world = Launch();
                var l_construction = (ConstructionSceneManager)l_world.SceneManager<IConstructionSceneManager>();
                Assert.False(l_construction.TogglingConstructionPanel);
                OpenTab(l_world, 2);

                Click(l_world.RowOf("Toggle construction panel"), "OffButton");

                Assert.True(l_construction.TogglingConstructionPanel);
            }

            [Fact]
            public void PlayerOptionsReachAPlayerSetAfterTheSceneStarted()
            {
                var l_world = OpenTab(Launch(), 2);
                SliderOf(l_world.RowOf("Field of view")).value = 95;
                SliderOf(l_world.RowOf("Mouse sensitivity")).value = 1.6f;
                Click(l_world.RowOf("Invert mouse Y"), "OffButton");
                Click(l_world.RowOf("Sprint effect"), "OnButton");
                l_world.Panel<OptionsPanelController>().ShowHidePanel(false); // closing saves
                l_world.Quit();

                // The second launch starts with no player. The saved values (95, 1.6, inverted,
                // sprint effect off) can reach the camera and movement only once SetPlayer hands
                // one over.
                l_world = Launch(p_withPlayer: false);
                l_world.SetPlayer();
                Assert.Equal((95f, 1.6f, true, false), (l_world.PlayerCamera.m_Lens.FieldOfView, l_world.Movement.MouseSensitivity,
                    l_world.Movement.MouseYInverted, l_world.Movement.SprintEffectActive));

                // Changing every control again checks that the late player also follows live
                // edits. Each new value differs from the saved one, so every slider notifies and
                // every click flips.
                OpenTab(l_world, 2);
                SliderOf(l_world.RowOf("Field of view")).value = 90;
                SliderOf(l_world.RowOf("Mouse sensitivity")).value = 1.5f;
                Click(l_world.RowOf("Invert mouse Y"), "OnButton");
                Click(l_world.RowOf("Sprint effect"), "OffButton");

                Assert.Equal((90f, 1.5f, false, true), (l_world.PlayerCamera.m_Lens.FieldOfView, l_world.Movement.MouseSensitivity,
                    l_world.Movement.MouseYInverted, l_world.Movement.SprintEffectActive));
            }
        }

        public class Keybinds : WorldTest
        {
            [Fact]
            public void ARebindMadeFromTheRowIsKeptAfterARestartUntilDefaultsAreRestored()
            {
                var l_world = Launch();
                OpenTab(l_world, 3);
                GameObject l_jump = l_world.RowOf("Jump");
                Assert.Equal("Jump: Space", World.Describe(l_jump));

                Click(l_jump, "Button");
                // While Jump listens, Interact is disabled as well as Jump; both return once K is
                // taken.
                Assert.Equal(("Jump: Press a key...", false, false), (World.Describe(l_jump), l_world.Jump.enabled, l_world.Interact.enabled));
                InputHost.Press("<Keyboard>/k");
                Assert.Equal(("Jump: K", true, true), (World.Describe(l_jump), l_world.Jump.enabled, l_world.Interact.enabled));

                // After a restart the override must come back from the save. effectivePath is the
                // override path when one is set, else the default path.
                l_world = Relaunch(l_world);
                OpenTab(l_world, 3);
                Assert.Equal("<Keyboard>/k", l_world.Jump.bindings[0].effectivePath);
                Assert.Equal("Jump: K", World.Describe(l_world.RowOf("Jump")));

                // Restore defaults is a button on the rows container, not on a row. The relaunch
                // then checks that the reset reached the save, leaving no override path.
                World.ChildObject(l_world.Rows.gameObject, "RestoreDefaults_Button").GetComponent<Button>().onClick.Invoke();
                Assert.Equal("Jump: Space", World.Describe(l_world.RowOf("Jump")));
                l_world = Relaunch(l_world);
                Assert.Null(l_world.Jump.bindings[0].overridePath);
            }

            [Fact]
            public void EscapeCancelsTheListeningRowWhichOtherRowsWaitFor()
            {
                var l_world = Launch();
                OpenTab(l_world, 3);
                GameObject l_jump = l_world.RowOf("Jump");
                GameObject l_interact = l_world.RowOf("Interact");

                Click(l_jump, "Button");
                // Jump is still listening, so this click must leave Interact showing E.
                Click(l_interact, "Button");
                Assert.Equal(new[] { "Jump: Press a key...", "Interact: E" }, l_world.ShownRows());

                InputHost.Press("<Keyboard>/escape");
                // K after Escape binds nothing: Escape cancelled Jump, and the ignored Interact
                // click was not kept for later.
                InputHost.Press("<Keyboard>/k");

                Assert.Equal(new[] { "Jump: Space", "Interact: E" }, l_world.ShownRows());
                Assert.True(l_world.Jump.enabled && l_world.Interact.enabled);
            }

            [Fact]
            public void LeavingTheTabWhileARowWithTwoBindingsListensCancelsBoth()
            {
                var l_world = Launch();
                OpenTab(l_world, 3);
                // Adds a second entry for the Interact action, after the tab was opened.
                l_world.Get<KeybindOptionSO>().Keybindings.Add(new KeybindOptionSO.Keybind { InputAction = l_world.Interact });
                Click(l_world.RowOf("Jump"), "Button");

                // Leaving the tab mid-listen must re-enable both actions.
                OpenTab(l_world, 2);
                Assert.True(l_world.Jump.enabled && l_world.Interact.enabled);
                OpenTab(l_world, 3);
                // Back on tab 3, Interact can listen, so the cancelled listen no longer holds the
                // rows.
                Click(l_world.RowOf("Interact"), "Button");
                Assert.Equal("Interact: Press a key...", World.Describe(l_world.RowOf("Interact")));
            }

            [Fact]
            public void AMousePressRebindsOnlyAnOptionThatAllowsTheMouse()
            {
                var l_world = Launch();
                OpenTab(l_world, 3);
                GameObject l_jump = l_world.RowOf("Jump");
                GameObject l_interact = l_world.RowOf("Interact");

                Click(l_jump, "Button");
                // Jump does not allow the mouse, so the click leaves it listening; Escape then
                // frees the rows for Interact.
                InputHost.Press("<Mouse>/leftButton");
                Assert.Equal("Jump: Press a key...", World.Describe(l_jump));
                InputHost.Press("<Keyboard>/escape");

                Click(l_interact, "Button");
                // Interact allows the mouse, so the same press binds it and the row shows the
                // control's name, Left Button.
                InputHost.Press("<Mouse>/leftButton");
                Assert.Equal("Interact: Left Button", World.Describe(l_interact));
            }
        }
    }
}
