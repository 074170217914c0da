/*
 * Exposes the connected displays as a selectable option and moves the main window onto the chosen
 * one. Init reads the display layout into _displayInfo, selects the display the window is on
 * without applying it, and sizes the collection to match the number of displays. Entry names come
 * from _displayInfo, not from MonitorData. The option is visible only when the window mode option
 * reports a non-windowed mode and more than one display exists, and it subscribes to that option
 * in InitializeOption.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Options.Data;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Monitor Definition")]
    internal sealed class MonitorOptionSO : CollectionProjectOption<MonitorData>
    {
        [SerializeField] private WindowModeOptionSO _windowModeOption;

        readonly List<DisplayInfo> _displayInfo = new List<DisplayInfo>();

        /// <summary>
        /// Clamped so a stale Value still maps to a display, e.g. Value 3 with two displays reads
        /// index 1.
        /// </summary>
        public DisplayInfo CurrentDisplayInfo => _displayInfo[Math.Clamp(Value, 0, _displayInfo.Count - 1)];

        internal override void Init(IProjectContainer p_projectContainer, IOptionsContainer p_container, SaveController p_saveController)
        {
            base.Init(p_projectContainer, p_container, p_saveController);
            Screen.GetDisplayLayout(_displayInfo);
            SetValue(_displayInfo.IndexOf(Screen.mainWindowDisplayInfo), false);
            SetCollection(new MonitorData[_displayInfo.Count]);

            
        }

        public override void InitializeOption(IProjectContainer p_projectContainer)
        {
            _windowModeOption.OnSetValue += OnWindowModeSet;
        }


        public override void SetDefault()
        {
            SetValue(_displayInfo.IndexOf(Screen.mainWindowDisplayInfo));
        }


        public override void GetCollectionElementValueName(int p_index, Action<string> p_returnNameCallback)
            => p_returnNameCallback.Invoke(_displayInfo[p_index].name);


        public override void ApplyValue()
        {
            // Nothing to do when the window already sits on the selected display or the screen is
            // in exclusive fullscreen.
            if (_displayInfo.IndexOf(Screen.mainWindowDisplayInfo) == Value || Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen)
                return;

            Value = Math.Clamp(Value, 0, _displayInfo.Count);

            DisplayInfo displayInfo = _displayInfo[Value];
            Screen.MoveMainWindowTo(ref displayInfo, new Vector2Int(0, 0));
        }

        private void OnWindowModeSet()
        {
            IsVisible = _windowModeOption.CurrentElement.ScreenMode != FullScreenMode.Windowed && _displayInfo.Count > 1;
        }

        public override void LoadOption(ILoadRegisterController p_register)
        {
            base.LoadOption(p_register);
            // Clamped after loading so an index saved while more displays were connected stays
            // valid, e.g. a saved 2 with two displays becomes 1.
            Value = Math.Clamp(Value, 0, _displayInfo.Count - 1);
        }
    }


    [Serializable]
    internal struct MonitorData : ICollectionOptionElement
    {
        public void GetName(Action<string> p_returnNameCallback)
        { }

        public List<OptionRequirementSO> GetRequirements() => null;
    }
}
