// Stand-in for Unity's UI controls (UnityEngine.UI.Selectable, Button, InputField, Dropdown, Slider).
// Nothing is drawn and no input is read: the example drives them (sets text, invokes onClick and
// sets value) after checking IsActive() and IsInteractable(), as Unity's event system would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Base of the clickable controls: interactable, and the CanvasGroups above it.</summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField] protected bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>False when not interactable or when a CanvasGroup on it or above it
        /// (up to one that ignores parent groups) is not interactable.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>As Unity's UIBehaviour.IsActive: active in the hierarchy and enabled.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>Serialized, so a clone keeps the persistent listeners the scene set.</summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>A text field. Setting text shows it in textComponent, as Unity does.</summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (characterLimit > 0 && newText.Length > characterLimit)
                {
                    newText = newText.Substring(0, characterLimit);
                }
                if (newText == m_Text)
                {
                    return;
                }
                m_Text = newText;
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        protected virtual void OnEnable()
        {
            UpdateLabel();
        }

        void UpdateLabel()
        {
            if (textComponent != null)
            {
                textComponent.text = m_Text;
            }
            if (placeholder != null)
            {
                placeholder.enabled = m_Text.Length == 0;
            }
        }
    }

    /// <summary>A drop-down list. Setting value to another index clamps it to the options,
    /// shows that option in captionText and fires onValueChanged, as Unity does.</summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public Text captionText;
        public Image captionImage;
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] protected List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] protected int m_Value;

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value ?? new List<OptionData>();
                RefreshShownValue();
            }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                // As Unity: no change and no callback for the same value or an empty list.
                if (value == m_Value || m_Options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        protected virtual void Start()
        {
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            if (captionText != null)
            {
                captionText.text = data != null ? data.text : string.Empty;
            }
            if (captionImage != null)
            {
                captionImage.sprite = data != null ? data.image : null;
            }
        }
    }

    /// <summary>A bar whose value stays between minValue and maxValue.</summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] protected float m_MinValue = 0f;
        [SerializeField] protected float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (newValue == m_Value)
            {
                return;
            }
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
