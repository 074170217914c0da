// Stand-in for UnityEngine.Screen: a device whose displays, their resolutions and refresh rates,
// and the display of the main window are set by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A device with one or more displays, set by the host. Unlike Unity, window changes take
    /// effect at once rather than at the end of the frame.
    /// </summary>
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public struct DisplayInfo
    {
        public string name;
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        private static List<(DisplayInfo Info, Resolution[] Resolutions)> _displays;
        private static int _mainWindowDisplay;

        public static FullScreenMode fullScreenMode { get; private set; }
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static DisplayInfo mainWindowDisplayInfo => _displays[_mainWindowDisplay].Info;
        public static Resolution[] resolutions => _displays[_mainWindowDisplay].Resolutions;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = mainWindowDisplayInfo.refreshRate };

        static Screen() => Reset();

        /// <summary>
        /// Host side: the connected displays, each with the sizes it offers, and where the window is.
        /// </summary>
        public static void SetDevice(int p_mainWindowDisplay, FullScreenMode p_mode, Vector2Int p_windowSize, params (DisplayInfo Info, Vector2Int[] Sizes)[] p_displays)
        {
            _displays = p_displays.Select(p_display => (p_display.Info, p_display.Sizes
                .Select(p_size => new Resolution { width = p_size.x, height = p_size.y, refreshRate = p_display.Info.refreshRate }).ToArray())).ToList();
            _mainWindowDisplay = p_mainWindowDisplay;
            fullScreenMode = p_mode;
            (width, height) = (p_windowSize.x, p_windowSize.y);
        }

        public static void SetResolution(int p_width, int p_height, FullScreenMode p_mode)
        {
            (width, height, fullScreenMode) = (p_width, p_height, p_mode);
        }

        public static void GetDisplayLayout(List<DisplayInfo> p_displayLayout)
        {
            p_displayLayout.Clear();
            p_displayLayout.AddRange(_displays.Select(p_display => p_display.Info));
        }

        /// <summary>
        /// Unity returns an AsyncOperation and moves the window to the given position; this ignores
        /// the position and returns nothing.
        /// </summary>
        public static void MoveMainWindowTo(ref DisplayInfo p_display, Vector2Int p_position)
        {
            DisplayInfo l_display = p_display;
            _mainWindowDisplay = _displays.FindIndex(p_entry => p_entry.Info.Equals(l_display));
        }

        internal static void Reset() =>
            SetDevice(0, FullScreenMode.Windowed, new Vector2Int(1280, 720),
                (new DisplayInfo { name = "Display 1", width = 1920, height = 1080, refreshRate = 60 },
                    new[] { new Vector2Int(1280, 720), new Vector2Int(1600, 900), new Vector2Int(1920, 1080) }));
    }
}
