// Stand-in for Unity's UnityEngine.UI controls: ColorBlock, Selectable, Button, Toggle, InputField
// and Slider. They hold their values and raise their events as Unity does; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The tints of a control in each of its states.</summary>
    [Serializable]
    public struct ColorBlock
    {
        /// <summary>Tint when idle.</summary>
        public Color normalColor;

        /// <summary>Tint under the pointer.</summary>
        public Color highlightedColor;

        /// <summary>Tint while pressed.</summary>
        public Color pressedColor;

        /// <summary>Tint when selected.</summary>
        public Color selectedColor;

        /// <summary>Tint when not interactable.</summary>
        public Color disabledColor;

        /// <summary>Multiplies each tint.</summary>
        public float colorMultiplier;
    }

    /// <summary>The base of UI controls: whether it takes input, and its state tints.</summary>
    public class Selectable : UIBehaviour
    {
        /// <summary>Whether the control takes input.</summary>
        public bool interactable = true;

        /// <summary>The state tints; Unity's defaults until set.</summary>
        public ColorBlock colors = new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1f
        };

        /// <summary>True for a click on an active, interactable control.</summary>
        internal bool TakesClick()
        {
            return IsActive() && interactable;
        }
    }

    /// <summary>A push button: a click raises onClick.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        /// <summary>The click event's type.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>Raised when the button is clicked.</summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Raises onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (TakesClick())
            {
                onClick.Invoke();
            }
        }
    }

    /// <summary>An on/off switch: a click flips it.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        /// <summary>The value event's type.</summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        /// <summary>Raised with the new value when isOn changes.</summary>
        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField]
        private bool on;

        /// <summary>Whether the toggle is on; setting a new value raises onValueChanged.</summary>
        public bool isOn
        {
            get
            {
                return on;
            }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        /// <summary>Flips isOn when the toggle is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (TakesClick())
            {
                isOn = !isOn;
            }
        }
    }

    /// <summary>A text entry field.</summary>
    public class InputField : Selectable
    {
        /// <summary>The value event's type.</summary>
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        /// <summary>Raised with the new text when the text changes.</summary>
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        [SerializeField]
        private string content = "";

        /// <summary>The entered text; setting a new value raises onValueChanged.</summary>
        public string text
        {
            get
            {
                return content;
            }
            set
            {
                value ??= "";
                if (content == value)
                {
                    return;
                }
                content = value;
                onValueChanged.Invoke(content);
            }
        }
    }

    /// <summary>A bar with a value between 0 and 1 (Unity's default range, which the game keeps).</summary>
    public class Slider : Selectable
    {
        [SerializeField]
        private float current;

        /// <summary>The value, kept between 0 and 1.</summary>
        public float value
        {
            get { return current; }
            set { current = Math.Clamp(value, 0f, 1f); }
        }
    }
}
