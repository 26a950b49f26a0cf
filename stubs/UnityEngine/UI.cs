// Stand-in for the Unity engine's UI controls (Text, Image, Button, InputField, Dropdown, Slider,
// Scrollbar): their state and events, nothing drawn. Not the engine.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public HorizontalWrapMode horizontalOverflow;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
    }

    /// <summary>The control that FindSelectableOnDown returns, as the scene sets it.</summary>
    public struct Navigation
    {
        public Selectable selectOnDown;
    }

    public class Selectable : MonoBehaviour
    {
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray };
        public Navigation navigation;

        public Selectable FindSelectableOnDown() { return navigation.selectOnDown; }

        /// <summary>
        /// With no EventSystem built, EventSystem.current is null and this throws; Unity's Select
        /// returns quietly when there is no current event system.
        /// </summary>
        public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click selects the button, then invokes onClick.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also ignores the click when it is inactive or not interactable; this
            // stub has no such check.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            Select();
            onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        string value = "";
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnValidateInput onValidateInput;
        public bool isFocused { get; private set; }

        public string text
        {
            get { return value; }
            set
            {
                string old = this.value;
                this.value = value ?? "";
                if (textComponent != null)
                    textComponent.text = this.value;
                if (old != this.value)
                    onValueChanged.Invoke(this.value);
            }
        }

        /// <summary>Types the characters one by one; each passes through onValidateInput.</summary>
        public void Append(string input)
        {
            foreach (char typed in input)
            {
                char c = onValidateInput == null ? typed : onValidateInput(text, text.Length, typed);
                if (c != '\0')
                    text += c;
            }
        }

        public void ActivateInputField()
        {
            Select();
            isFocused = true;
        }

        /// <summary>Ends the edit, as leaving the field does: onEndEdit is raised.</summary>
        public void DeactivateInputField()
        {
            isFocused = false;
            onEndEdit.Invoke(text);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        int selected;
        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get { return selected; }
            set
            {
                if (value == selected || options.Count == 0)
                    return;
                selected = System.Math.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(selected);
            }
        }

        void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = options.Count > 0 ? options[selected].text : "";
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> newOptions)
        {
            newOptions.ForEach(o => options.Add(new OptionData(o)));
            RefreshShownValue();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float current = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return current; }
            set
            {
                if (value == current)
                    return;
                // No clamping here; Unity's Slider clamps the value to its minValue and maxValue,
                // 0 to 1 by default.
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>In this stand-in a scrollbar is a slider: a value and its change event.</summary>
    public class Scrollbar : Slider { }
}
