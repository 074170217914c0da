using System;
using System.IO;
using System.Text.Json;
using ElleLia.VF.Options.Example;
using ElleLia.VF.Options.Presentation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElleLia.VF.Options.Tests
{
    /// <summary>
    /// Runs the game as the start does, with its options file in a folder of the test's own.
    /// </summary>
    public abstract class WorldTest : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "options-tests", Guid.NewGuid().ToString("N"));

        internal World Launch(bool p_withPlayer = true)
        {
            World l_world = World.Start(Folder, p_withPlayer);
            Assert.True(l_world.RunUntilLoaded());
            return l_world;
        }

        /// <summary>
        /// Quits this run, then launches the game again on the same folder.
        /// </summary>
        internal World Relaunch(World p_world)
        {
            p_world.Quit();
            return Launch();
        }

        /// <summary>
        /// Opens the options panel on a tab as a player does: 0 Graphics, 1 Audio, 2 Game, 3 Controls.
        /// </summary>
        internal static World OpenTab(World p_world, int p_tab)
        {
            p_world.Panel<OptionsPanelController>().ShowHidePanel(true);
            p_world.TabButtons[p_tab].onClick.Invoke();
            p_world.Frame();
            return p_world;
        }

        internal static void Click(GameObject p_row, string p_button) => World.ChildObject(p_row, p_button).GetComponent<Button>().onClick.Invoke();

        /// <summary>
        /// What the options file holds for that option under key 0.
        /// </summary>
        internal static JsonElement Saved(World p_world, string p_option) =>
            JsonDocument.Parse(File.ReadAllText(p_world.SaveFilePath)).RootElement.GetProperty("Elements").GetProperty($"options.{p_option}").GetProperty("0");

        public void Dispose()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }
}
