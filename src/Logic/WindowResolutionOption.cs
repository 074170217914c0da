/*
 * Offers screen resolutions as an option whose list depends on the window mode. In windowed mode
 * the list is the serialized presets; otherwise it is the distinct monitor resolutions matching
 * the selected display's aspect ratio. CollectionSize and every lookup switch lists through
 * _isWindowed, and SetValue clamps indices into the active one. _currentRes keeps the last applied
 * size, so when the monitor or window mode changes, the list is rescanned and the index found
 * again from that size. Saving stores the size rather than the index.
 */
using ElleLia.Core.Architecture.Data;
using System;
using System.Collections.Generic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Options.Data;
using UnityEngine;
using System.Linq;


namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Window Resolution Definition")]
    internal sealed class WindowResolutionOptionSO : CollectionProjectOption<WindowedWindowResolution>
    {
        [SerializeField] private WindowModeOptionSO _screnModeOption;
        [SerializeField] private MonitorOptionSO _monitorOption;

        bool _isWindowed => _screnModeOption.CurrentElement.ScreenMode == FullScreenMode.Windowed;
        private Vector2Int[] _supportedFullscreenResolutions;
        /// <summary>
        /// Screen size at Init, then the size of every ApplyValue. It is used to find the index
        /// again after the list changes, and it is what gets saved.
        /// </summary>
        private Vector2Int _currentRes;

        public override int CollectionSize => _isWindowed ? Collection.Length : _supportedFullscreenResolutions.Length;

        internal override void Init(IProjectContainer p_projectContainer, IOptionsContainer p_container, SaveController p_saveController)
        {
            base.Init(p_projectContainer, p_container, p_saveController);
            // Both options feed the same handler, since either can change which list is active or
            // which aspect ratio is scanned.
            _monitorOption.OnSetValue += OnWindowModeSet;
            _screnModeOption.OnSetValue += OnWindowModeSet;
            _currentRes = new Vector2Int(Screen.width, Screen.height);
            RescanSupportedResolutions();
            // Must follow the two lines above, since GetCurrentCollectionIndex reads both
            // _currentRes and the scanned list.
            SetValue(GetCurrentCollectionIndex(), false);
            
        }

        public override void InitializeOption(IProjectContainer p_projectContainer)
        { }

        public override void SetDefault()
        {
            // Selects preset index 3 clamped to the active list, e.g. a list of two entries gets
            // index 1.
            base.SetValue(Math.Clamp(3, 0, CollectionSize - 1));
        }

        public override void SetValue(int p_value, bool p_apply = true)
        {
            // Every index set through this option is clamped to the active list, e.g. 7 with five
            // entries becomes 4.
            base.SetValue(Math.Clamp(p_value, 0, CollectionSize - 1), p_apply);
        }

        public override void ApplyValue()
        {
            Debug.Log($"Trying to set res of index {Value}, collection lenght is {CollectionSize}");

            Vector2Int res = _isWindowed ? Collection[Value].Resolution : _supportedFullscreenResolutions[Value];
            Debug.Log($"Setting res {res} with screen mode {_screnModeOption.CurrentElement.ScreenMode}");
            _currentRes = res;
            // The window mode is applied here together with the size, which is why the window mode
            // option's own ApplyValue is empty.
            Screen.SetResolution(res.x, res.y, _screnModeOption.CurrentElement.ScreenMode);
        }

        public override void GetCollectionElementValueName(int p_index, Action<string> p_returnNameCallback)
        {
            if (_isWindowed)
                p_returnNameCallback.Invoke($"{Collection[p_index].Resolution.x}x{Collection[p_index].Resolution.y}");
            else
                p_returnNameCallback.Invoke($"{_supportedFullscreenResolutions[p_index].x}x{_supportedFullscreenResolutions[p_index].y}");
        }

        private void OnWindowModeSet()
        {
            // Rescans and picks the index of _currentRes in the now active list, then finds it
            // again without applying it.
            SetSupportedResolution(_currentRes); //Resetting current res on collection update
            SetValue(GetCurrentCollectionIndex(), false);
        }

        private void RescanSupportedResolutions()
        {
            // Worked example: a 2560x1440 display gives about 1.778, so 1920x1080 and 1280x720
            // pass while 1280x1024 does not. Mathf.Approximately tolerates float rounding.
            float aspectRatio = (float)_monitorOption.CurrentDisplayInfo.width / _monitorOption.CurrentDisplayInfo.height;

            List<Vector2Int> supportedResolutions = new();

            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                Vector2Int res = new(Screen.resolutions[i].width, Screen.resolutions[i].height);
                // Contains skips repeats, as the same size can be listed once per refresh rate.
                if (!supportedResolutions.Contains(res) && Mathf.Approximately(aspectRatio, ((float)res.x / res.y)))
                {
                    supportedResolutions.Add(res);
                }
            }

            // When no size matches the aspect ratio, every distinct size is offered instead, so
            // the fullscreen list is empty only if the monitor reports no resolution at all.
            if (supportedResolutions.Count == 0)
            {
                Debug.LogWarning("Not resolution with matching aspect ratio found");
                //Trying no aspect
                for (int i = 0; i < Screen.resolutions.Length; i++)
                {
                    Vector2Int res = new(Screen.resolutions[i].width, Screen.resolutions[i].height);

                    if (!supportedResolutions.Contains(res))
                    {
                        supportedResolutions.Add(res);
                    }
                }
            }


            Debug.Log($"Found {supportedResolutions.Count} resolutions: {string.Join(", ", supportedResolutions)}");

            _supportedFullscreenResolutions = supportedResolutions.ToArray();

            PublishCollectionSizeChanged();
        }

        private void SetSupportedResolution(Vector2Int p_resolution)
        {
            RescanSupportedResolutions();

            // Looks for an exact match in the active list and otherwise takes its last entry.
            // SetValue here uses the default apply flag.
            if (_isWindowed)
            {
                for (int i = 0; i < Collection.Length; i++)
                {
                    if (Collection[i].Resolution == p_resolution)
                    {
                        SetValue(i);
                        return;
                    }

                }

                Debug.Log($"Resolution ({p_resolution}) is not supported! Max possible windowed resolution will be set ({Collection[^1].Resolution})!");
                SetValue(Collection.Length - 1);
                return;
            }

            if (_supportedFullscreenResolutions.Contains(p_resolution))
            {
                SetValue(Array.IndexOf(_supportedFullscreenResolutions, p_resolution));
                return;
            }

            Debug.Log($"Resolution ({p_resolution}) is not supported! Max possible fullscreen resolution will be set ({_supportedFullscreenResolutions[^1]})!");
            SetValue(_supportedFullscreenResolutions.Length - 1);
        }

        private int GetCurrentCollectionIndex()
        {
            if (_isWindowed)
            {
                for (int i = 0; i < Collection.Length; i++)
                {
                    if (_currentRes == Collection[i].Resolution)
                        return i;
                }

                Debug.Log($"Failed to find {_currentRes} in windowed resolutions list!");
                // Falls back to the last entry when the size is missing; Math.Max keeps the result
                // at 0 for an empty list.
                return Math.Max(0, Collection.Length - 1);
            }

            if (_supportedFullscreenResolutions.Contains(_currentRes))
            {
                return Math.Max(0, Array.IndexOf(_supportedFullscreenResolutions, _currentRes));
            }

            Debug.Log($"Failed to find {_currentRes} in supported fullscreen resolutions list!");
            return Math.Max(0, _supportedFullscreenResolutions.Length - 1);
        }

        /// <summary>
        /// The presets carry no requirements; CurrentElement only fits the windowed list, so a
        /// fullscreen index past its end is never read here.
        /// </summary>
        public override List<OptionRequirementSO> GetOptionRequirements() => null;

        public override void SaveOption(ISaveRegisterController p_register)
        {
            // Stores the size, not the index, since indices differ between the windowed and
            // fullscreen lists and between monitors.
            p_register.SetValue(0, _currentRes);
        }

        public override void LoadOption(ILoadRegisterController p_register)
        {
            // Maps the saved size back to an index in the active list, taking the last entry when
            // that size is not offered.
            SetSupportedResolution(p_register.GetValue<Vector2Int>(0));
        }
    }

    /// <summary>
    /// Holds only a size. Names come from GetCollectionElementValueName, so GetName is empty.
    /// </summary>
    [Serializable]
    internal struct WindowedWindowResolution : ICollectionOptionElement
    {
        [SerializeField] private Vector2Int _resolution;
        public Vector2Int Resolution => _resolution;

        public void GetName(Action<string> p_returnNameCallback)
        { }

        public List<OptionRequirementSO> GetRequirements() => null;
    }
}
