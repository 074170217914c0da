// Stand-in for UnityEngine.UI and TextMeshPro: the widgets the rows and panels use, without
// rendering. A click is onClick.Invoke(), as a player's click would do.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// The selected widget of the event system, the one that gets the next confirm.
        /// </summary>
        public static Selectable Selected { get; private set; }

        public void Select() => Selected = this;
    }

    public sealed class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public sealed class Slider : Selectable
    {
        private float _value;

        public bool wholeNumbers { get; set; }
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        /// <summary>
        /// Clamped to the bounds, rounded when whole, and notified only when it changes.
        /// </summary>
        public float value
        {
            get => _value;
            set
            {
                float l_old = _value;
                SetValueWithoutNotify(value);
                if (_value != l_old) onValueChanged.Invoke(_value);
            }
        }

        public void SetValueWithoutNotify(float p_value)
        {
            float l_value = Math.Clamp(p_value, minValue, maxValue);
            _value = wholeNumbers ? MathF.Round(l_value) : l_value;
        }
    }

    public sealed class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace TMPro
{
    public sealed class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public void SetText(string p_text) => text = p_text;
    }
}
