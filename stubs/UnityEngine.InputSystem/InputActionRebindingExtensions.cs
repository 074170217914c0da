// Stand-in for the Input System's rebinding API: binding overrides (remove, save to and load from
// JSON), display strings, and interactive rebinding operations that take the next control press
// the host sends through InputHost.Press.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        private static readonly JsonSerializerOptions _jsonOptions =
            new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void RemoveBindingOverride(this InputAction p_action, int p_bindingIndex)
        {
            CheckIndex(p_action, p_bindingIndex);
            p_action.SetOverridePath(p_bindingIndex, null);
        }

        /// <summary>
        /// {"bindings":[{"index":i,"path":"..."}]} listing the overridden bindings; an empty
        /// string when there are none.
        /// </summary>
        public static string SaveBindingOverridesAsJson(this InputAction p_action)
        {
            var l_entries = new JsonArray();
            for (int i = 0; i < p_action.bindings.Count; i++)
            {
                string l_overridePath = p_action.bindings[i].overridePath;
                if (l_overridePath != null)
                    l_entries.Add(new JsonObject { ["index"] = i, ["path"] = l_overridePath });
            }
            return l_entries.Count == 0 ? string.Empty : new JsonObject { ["bindings"] = l_entries }.ToJsonString(_jsonOptions);
        }

        /// <summary>
        /// Drops the action's current overrides, then applies those in the JSON. Entries whose
        /// index the action does not have are skipped; null or empty JSON leaves no overrides.
        /// </summary>
        public static void LoadBindingOverridesFromJson(this InputAction p_action, string p_json)
        {
            for (int i = 0; i < p_action.bindings.Count; i++)
                p_action.SetOverridePath(i, null);
            if (string.IsNullOrWhiteSpace(p_json)) return;

            JsonArray l_entries = JsonNode.Parse(p_json)?["bindings"]?.AsArray();
            if (l_entries == null) return;
            foreach (JsonNode l_entry in l_entries)
            {
                int l_index = l_entry["index"].GetValue<int>();
                if (l_index >= 0 && l_index < p_action.bindings.Count)
                    p_action.SetOverridePath(l_index, l_entry["path"]?.GetValue<string>());
            }
        }

        /// <summary>
        /// The control name of the binding's path, in capitalised words: "&lt;Keyboard&gt;/leftShift"
        /// gives "Left Shift", "&lt;Keyboard&gt;/w" gives "W". Only IgnoreBindingOverrides changes it.
        /// </summary>
        public static string GetBindingDisplayString(this InputAction p_action, int p_bindingIndex,
            InputBinding.DisplayStringOptions p_options = default)
        {
            CheckIndex(p_action, p_bindingIndex);
            InputBinding l_binding = p_action.bindings[p_bindingIndex];
            string l_path = (p_options & InputBinding.DisplayStringOptions.IgnoreBindingOverrides) != 0
                ? l_binding.path
                : l_binding.effectivePath;
            if (string.IsNullOrEmpty(l_path)) return string.Empty;

            string l_control = l_path.Substring(l_path.LastIndexOf('/') + 1);
            var l_text = new StringBuilder();
            for (int i = 0; i < l_control.Length; i++)
            {
                char l_char = l_control[i];
                bool l_wordStart = i == 0 || (char.IsUpper(l_char) && !char.IsUpper(l_control[i - 1]));
                if (l_wordStart && i > 0) l_text.Append(' ');
                l_text.Append(l_wordStart ? char.ToUpperInvariant(l_char) : l_char);
            }
            return l_text.ToString();
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction p_action) =>
            new RebindingOperation(p_action);

        private static void CheckIndex(InputAction p_action, int p_bindingIndex)
        {
            if (p_bindingIndex < 0 || p_bindingIndex >= p_action.bindings.Count)
                throw new ArgumentOutOfRangeException(nameof(p_bindingIndex),
                    $"Action '{p_action.name}' has no binding at index {p_bindingIndex}.");
        }

        /// <summary>
        /// Once started, waits for a press sent through InputHost.Press: an excluded control is
        /// ignored, the canceling control cancels, any other control overrides the target binding
        /// and completes. Completion is immediate; the wait for another match is not simulated.
        /// </summary>
        public sealed class RebindingOperation : IDisposable
        {
            private readonly List<string> _excludedPatterns = new List<string>();
            private string _cancelPattern;
            private int _targetBindingIndex;
            private Action<RebindingOperation> _onComplete;
            private Action<RebindingOperation> _onCancel;
            private bool _started;
            private bool _finished;

            public InputAction action { get; }

            internal RebindingOperation(InputAction p_action) => action = p_action;

            public RebindingOperation OnMatchWaitForAnother(float p_seconds) => this;

            public RebindingOperation WithControlsExcluding(string p_pattern)
            {
                _excludedPatterns.Add(p_pattern);
                return this;
            }

            public RebindingOperation WithCancelingThrough(string p_pattern)
            {
                _cancelPattern = p_pattern;
                return this;
            }

            public RebindingOperation WithTargetBinding(int p_bindingIndex)
            {
                CheckIndex(action, p_bindingIndex);
                _targetBindingIndex = p_bindingIndex;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> p_callback)
            {
                _onComplete = p_callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> p_callback)
            {
                _onCancel = p_callback;
                return this;
            }

            public RebindingOperation Start()
            {
                if (_started) return this;
                CheckIndex(action, _targetBindingIndex);
                _started = true;
                InputHost.AddOperation(this);
                return this;
            }

            /// <summary>
            /// Runs OnCancel once, if started and not yet finished.
            /// </summary>
            public void Cancel()
            {
                if (!_started || _finished) return;
                Finish();
                _onCancel?.Invoke(this);
            }

            /// <summary>
            /// Stops waiting without running any callback.
            /// </summary>
            public void Dispose()
            {
                if (_started && !_finished) Finish();
            }

            /// <summary>
            /// False when the press is excluded or the operation no longer waits.
            /// </summary>
            internal bool TakePress(string p_controlPath)
            {
                if (!_started || _finished) return false;
                if (_cancelPattern != null && InputHost.Matches(_cancelPattern, p_controlPath))
                {
                    Cancel();
                    return true;
                }
                if (_excludedPatterns.Any(p_pattern => InputHost.Matches(p_pattern, p_controlPath)))
                    return false;

                action.SetOverridePath(_targetBindingIndex, p_controlPath);
                Finish();
                _onComplete?.Invoke(this);
                return true;
            }

            private void Finish()
            {
                _finished = true;
                InputHost.RemoveOperation(this);
            }
        }
    }
}
