/*
 * Drives the options panel and the compendium popup through their buttons in a launched world,
 * then checks the row text, the game objects that receive each value and the options file. Rows
 * are found by label and clicked by the name of a child button, so labels and child names are what
 * these tests depend on.
 */
using System.Linq;
using ElleLia.VF.Options.Example;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.Options.Presentation;
using ElleLia.VF.Tutorial.Logic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Options.Tests
{
    public class OptionsPanelTests : WorldTest
    {
        [Fact]
        public void TabsRowsRestoreDefaultsAndClosingWork()
        {
            var l_world = Launch();
            var l_panel = l_world.Panel<OptionsPanelController>();
            l_panel.ShowHidePanel(true);
            // The open tab's button cannot be clicked and its CanvasGroup is fully visible, while
            // other tabs have alpha 0.
            Assert.False(l_world.TabButtons[0].interactable);
            Assert.Equal(1, l_world.TabButtons[0].GetComponentInChildren<CanvasGroup>().alpha);
            Assert.Equal(0, l_world.TabButtons[2].GetComponentInChildren<CanvasGroup>().alpha);
            // Shadows is changed on the first tab so that the later restore is checked on an
            // option outside the tab it was pressed on.
            Click(l_world.RowOf("Shadows"), "Right");

            l_world.TabButtons[2].onClick.Invoke();
            l_world.Frame();
            Assert.Equal(1, l_world.PanelSfx.TabButtonSFX.PostCount);
            Assert.False(l_world.TabButtons[2].interactable);
            Assert.Equal(new[] { "Language: English", "Field of view: 70", "Mouse sensitivity: 100%", "Invert mouse Y: Off", "Sprint effect: On",
                "Compendium toggling: On", "Toggle construction panel: Off", "Autosave: 5min" }, l_world.ShownRows());
            // The last child of the row container is the restore-defaults button, pressed later by
            // the same index.
            Assert.NotNull(l_world.Rows.GetChild(l_world.Rows.childCount - 1).GetComponent<Button>());
            // Field of view reaches the player camera on each step, while the panel is still open.
            Click(l_world.RowOf("Field of view"), "Right");
            Assert.Equal("Field of view: 71", l_world.ShownRows()[1]);
            Assert.Equal(71, l_world.PlayerCamera.m_Lens.FieldOfView);

            l_world.Rows.GetChild(l_world.Rows.childCount - 1).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(70, l_world.PlayerCamera.m_Lens.FieldOfView);
            Assert.Equal(2, l_world.Get<ShadowsQualityOptionSO>().GetValue());

            // The file is read only after closing and running until loaded; it holds 69 from this
            // step and the restored 2 for shadows.
            Click(l_world.RowOf("Field of view"), "Left");
            l_panel.ShowHidePanel(false);
            Assert.True(l_world.RunUntilLoaded());
            Assert.Equal(69, Saved(l_world, "fov").GetSingle());
            Assert.Equal(2, Saved(l_world, "shadows").GetInt32());
        }

        [Fact]
        public void RowsFollowTheirOptionsVisibilityAndCollectionSize()
        {
            var l_world = OpenTab(Launch(), 0);
            var l_taa = l_world.RowOf("TAA quality");
            // The TAA quality row is hidden while another antialiasing entry is chosen and shown
            // again on return.
            Click(l_world.RowOf("Antialiasing"), "Right");
            Assert.False(l_taa.activeSelf);
            Click(l_world.RowOf("Antialiasing"), "Left");
            Assert.True(l_taa.activeSelf);

            Click(l_world.RowOf("Window mode"), "Right");
            var l_monitor = l_world.RowOf("Monitor");
            Assert.True(l_monitor.activeSelf);
            // After the monitor change and a frame, Resolution shows two page markers, one per
            // entry, with the selected first one in white.
            Click(l_monitor, "Right");
            l_world.Frame();
            var l_pages = World.ChildObject(l_world.RowOf("Resolution"), "Pages").transform;
            Assert.Equal(2, l_pages.childCount);
            Assert.Equal(Color.white, l_pages.GetChild(0).GetComponent<Image>().color);
        }

        [Fact]
        public void LeftAndRightWrapAroundTheCollection()
        {
            var l_world = OpenTab(Launch(), 0);
            var l_row = l_world.RowOf("Antialiasing");

            Click(l_row, "Right");
            Click(l_row, "Right");
            // Two Rights end on None, so the second one wrapped past the end; Left from None wraps
            // back to SMAA, the last of four entries and the only white marker.
            Assert.Equal("Antialiasing: None", World.Describe(l_row));
            Click(l_row, "Left");
            Assert.Equal("Antialiasing: SMAA", World.Describe(l_row));
            var l_pages = World.ChildObject(l_row, "Pages").transform;
            Assert.Equal(new[] { Color.grey, Color.grey, Color.grey, Color.white },
                Enumerable.Range(0, l_pages.childCount).Select(i => l_pages.GetChild(i).GetComponent<Image>().color));
        }

        [Fact]
        public void TheClickableOnOffButtonIsTheOneThatChangesTheValue()
        {
            var l_world = OpenTab(Launch(), 2);
            var l_row = l_world.RowOf("Invert mouse Y");
            // While the value is Off the OnButton is disabled; clicking OffButton sets it On and
            // disables OffButton instead.
            Assert.False(World.ChildObject(l_row, "OnButton").GetComponent<Button>().interactable);

            Click(l_row, "OffButton");
            Assert.Equal("Invert mouse Y: On", World.Describe(l_row));
            Assert.True(l_world.Movement.MouseYInverted);
            Assert.False(World.ChildObject(l_row, "OffButton").GetComponent<Button>().interactable);
            Click(l_row, "OnButton");
            Assert.False(l_world.Movement.MouseYInverted);
        }

        [Fact]
        public void SlidersShowWholeNumbersPercentagesOrNormalizedPercentagesAndStepWithinBounds()
        {
            var l_world = OpenTab(Launch(), 0);
            // A brightness value of 0 reads 50%, and one Left step moves it by 0.01 to -0.01.
            Assert.Equal("Brightness: 50%", World.Describe(l_world.RowOf("Brightness")));
            Click(l_world.RowOf("Brightness"), "Left");
            Assert.Equal(-0.01f, l_world.Get<BrightnessOptionSO>().GetValue(), 4);

            OpenTab(l_world, 2);
            var l_sensitivity = l_world.RowOf("Mouse sensitivity");
            l_world.Get<MouseSensitivityOptionSO>().SetValue(1.995f);
            // Two Right steps from 1.995 end at exactly 2, so the value is clamped at its upper
            // bound and shown as 200%.
            Click(l_sensitivity, "Right");
            Click(l_sensitivity, "Right");
            Assert.Equal("Mouse sensitivity: 200%", World.Describe(l_sensitivity));
            Assert.Equal(2f, l_world.Movement.MouseSensitivity);

            var l_fov = l_world.RowOf("Field of view");
            l_world.Get<FovOptionSO>().SetValue(100);
            // Field of view at 100 also stays there on Right.
            Click(l_fov, "Right");
            Assert.Equal("Field of view: 100", World.Describe(l_fov));
        }

        [Fact]
        public void TheCompendiumPopupSetsTheOptionAsksForANewGameAndSavesOnClose()
        {
            var l_world = Launch();
            var l_popup = l_world.Panel<CompendiumTogglePopupPanelController>();
            int l_requests = 0;
            // Both the No and the Yes button raise the new-game request, so the count ends at 2.
            l_popup.OnStartNewGameRequest += () => l_requests++;
            l_popup.ShowHidePanel(true);

            // No clears CompendiumToggling on the tutorial scene manager, and closing the popup
            // saves false.
            l_popup.PanelReferences.PanelElements[1].GetReference<Button>("No_Button").onClick.Invoke();
            Assert.False(((TutorialSceneManager)l_world.SceneManager<ITutorialSceneManager>()).CompendiumToggling);
            l_popup.ShowHidePanel(false);
            Assert.True(l_world.RunUntilLoaded());
            Assert.False(Saved(l_world, "compendium").GetBoolean());

            l_popup.ShowHidePanel(true);
            l_popup.PanelReferences.PanelElements[1].GetReference<Button>("Yes_Button").onClick.Invoke();
            Assert.True(l_world.Get<CompendiumToggleOptionSO>().GetValue());
            Assert.Equal(2, l_requests);
        }
    }
}
