/*
 * Runs the options module once from the command line and reports what it shows. It starts a World
 * on a data folder and runs frames until the options have loaded. It then prints the save-file
 * state and whether the language popup and requirements warning are up. Next it opens the options
 * panel, clicks each tab in turn and prints its rows. After closing and quitting, it writes the
 * captured log beside the save file and sets the exit code from that log.
 */
using System;
using System.IO;
using System.Linq;
using ElleLia.VF.Options.Presentation;
using UnityEngine;

namespace ElleLia.VF.Options.Example
{
    /// <summary>
    /// The start: runs the game's options once with its data in the given folder, prints the
    /// options panel as it shows, closes it and quits.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] p_args)
        {
            string l_folder = p_args.Length > 0 ? p_args[0] : Path.Combine(Directory.GetCurrentDirectory(), "options-data");
            World l_world = World.Start(l_folder);
            // Taken before loading, so the one-second wait below counts load time too; a load that
            // took longer than a second leaves no extra frames.
            float l_sceneStart = Time.realtimeSinceStartup;
            if (!l_world.RunUntilLoaded()) return Fail(l_world, "the options did not load");
            l_world.RunUntil(() => Time.realtimeSinceStartup - l_sceneStart > 1);

            Console.WriteLine($"Options file: {l_world.SaveFilePath} ({(l_world.Manager.FileNotFound ? "first launch: defaults written" : "read back")})");
            Console.WriteLine($"Language popup: {(l_world.Panel<LanguageOptionPopupPanelController>().IsShown ? "shown" : "not shown")}");
            Console.WriteLine($"Requirements warning: {(l_world.Panel<MenuRequirementsWarningPanel>().IsShown ? "shown" : "not shown")}");

            l_world.Panel<OptionsPanelController>().ShowHidePanel(true);
            foreach (var l_tab in l_world.TabButtons)
            {
                l_tab.onClick.Invoke();
                // One frame runs between the click and reading the rows, so per-frame work after
                // the tab switch has been ticked.
                l_world.Frame();
                Console.WriteLine();
                Console.WriteLine($"[{l_tab.GetComponentInChildren<TMPro.TextMeshProUGUI>().text}]");
                l_world.ShownRows().ForEach(p_row => Console.WriteLine($"  {p_row}"));
            }
            l_world.Panel<OptionsPanelController>().ShowHidePanel(false);
            l_world.Quit();
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "Player.log"), l_world.Log);
            // Log entries read "Type: message", so only Error and Exception entries fail the run;
            // warnings and asserts don't.
            return l_world.Log.Any(p_line => p_line.StartsWith("Error") || p_line.StartsWith("Exception")) ? Fail(l_world, "errors were logged") : 0;
        }

        private static int Fail(World p_world, string p_why)
        {
            Console.Error.WriteLine($"Failed: {p_why}");
            p_world.Log.ForEach(Console.Error.WriteLine);
            return 1;
        }
    }
}
