/*
 * Checks that the Language option and the localization system's selected locale follow each other
 * in both directions, that a Steam language given before loading wins over the saved one, and that
 * the first-launch language popup previews, confirms and saves a choice. The tests change the
 * locale through a row button, through LocalizationSettings directly and through keyboard presses
 * sent with InputHost.
 */
using System.Linq;
using ElleLia.VF.Options.Example;
using ElleLia.VF.Options.Logic;
using ElleLia.VF.Options.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Options.Tests
{
    public class LanguageTests : WorldTest
    {
        [Fact]
        public void ChoosingALanguageSetsTheLocaleAndTheOptionFollowsOutsideChanges()
        {
            var l_world = Launch();
            var l_language = l_world.Get<LanguageOptionSO>();
            OpenTab(l_world, 2);

            // One Right click from English selects Spanish, and the whole UI follows, from the row
            // text to the tab labels.
            Click(l_world.RowOf("Language"), "Right");

            Assert.Same(l_world.Spanish, LocalizationSettings.SelectedLocale);
            Assert.Equal("Idioma: Español", l_world.ShownRows()[0]);
            Assert.Equal("Juego", l_world.TabButtons[2].GetComponentInChildren<TextMeshProUGUI>().text);

            LocalizationSettings.SelectedLocale = l_world.English;
            Assert.Equal(0, l_language.GetValue());
            // A locale that the settings do not list makes the option report index 0 and log an
            // error.
            LocalizationSettings.SelectedLocale = ScriptableObject.CreateInstance<Locale>();
            Assert.Equal(0, l_language.GetValue());
            Assert.Contains(l_world.Log, p_line => p_line.StartsWith("Error: Failed to get locale settings"));
        }

        [Fact]
        public void TheSteamLanguageIsTheDefaultAndWinsOverAFileSavedUnderAnother()
        {
            var l_world = Launch();
            var l_language = l_world.Get<LanguageOptionSO>();
            l_language.SetSteamLanguage("english");
            l_world.Manager.SaveOptions();
            l_world.Quit();

            l_world = World.Start(Folder);
            // The Steam language is set before RunUntilLoaded, so it is in place when loading
            // runs, and the file saved under English does not override it.
            l_world.Get<LanguageOptionSO>().SetSteamLanguage("spanish");
            Assert.True(l_world.RunUntilLoaded());

            Assert.Same(l_world.Spanish, LocalizationSettings.SelectedLocale);
        }

        [Fact]
        public void TheLanguagePopupShowsOnAFirstLaunchOnlyAndNavigatesConfirmsAndSaves()
        {
            var l_world = Launch();
            var l_popup = l_world.Panel<LanguageOptionPopupPanelController>();
            Assert.True(l_world.RunUntil(() => l_popup.IsShown));
            var l_buttons = l_popup.PanelReferences.PanelElements[1].RuntimeElements;
            Assert.Equal(new[] { "English", "Spanish" }, l_buttons.Select(p_button => p_button.GetComponentInChildren<TextMeshProUGUI>().text));
            // The popup opens with its first language, English, selected.
            Assert.Same(l_buttons[0].GetComponent<Button>(), Selectable.Selected);

            InputHost.Press("<Keyboard>/downArrow");
            InputHost.Press("<Keyboard>/downArrow");
            // Moving the selection already changes the locale, before anything is confirmed.
            Assert.Same(l_world.Spanish, LocalizationSettings.SelectedLocale);
            Assert.Same(l_buttons[1].GetComponent<Button>(), Selectable.Selected);
            InputHost.Press("<Keyboard>/upArrow");
            InputHost.Press("<Keyboard>/upArrow");
            Assert.Same(l_world.English, LocalizationSettings.SelectedLocale);
            // The selection ends on Spanish, the choice that the confirm below keeps.
            InputHost.Press("<Keyboard>/downArrow");

            // The first confirm shows element 4 and hides element 3, and confirming element 4
            // closes the popup.
            l_popup.PanelReferences.PanelElements[2].GetReference<Button>("Confirm_Button").onClick.Invoke();
            Assert.True(l_popup.PanelReferences.PanelElements[4].Transform.gameObject.activeSelf);
            Assert.False(l_popup.PanelReferences.PanelElements[3].Transform.gameObject.activeSelf);
            l_popup.PanelReferences.PanelElements[4].GetReference<Button>("Confirm_Button").onClick.Invoke();
            Assert.False(l_popup.IsShown);
            Assert.True(l_world.RunUntilLoaded());
            // The saved language index is 1, which is Spanish.
            Assert.Equal(1, Saved(l_world, "language").GetInt32());

            l_world = Relaunch(l_world);
            float l_start = Time.realtimeSinceStartup;
            // Waits one second of real time so the popup would have had time to appear; with a
            // file already saved it must stay hidden.
            l_world.RunUntil(() => Time.realtimeSinceStartup - l_start > 1);
            Assert.False(l_world.Panel<LanguageOptionPopupPanelController>().IsShown);
        }
    }
}
