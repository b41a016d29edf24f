// Stand-in for Unity's UI graphics (UnityEngine.UI.Graphic, MaskableGraphic, Text, Image).
// Nothing is drawn; the components only hold what the scripts set and read.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>Base of every drawn UI element.</summary>
    public abstract class Graphic : MonoBehaviour
    {
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>A text label. text is never null.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        /// <summary>An estimate: 20 per line, a line per newline plus one per 40 characters.</summary>
        public virtual float preferredHeight
        {
            get
            {
                int lines = 1 + m_Text.Length / 40;
                foreach (char c in m_Text)
                {
                    if (c == '\n')
                    {
                        lines++;
                    }
                }
                return 20f * lines;
            }
        }
    }

    /// <summary>A sprite, with the fill amount that progress bars use (0..1).</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] protected Sprite m_Sprite;
        [SerializeField] protected float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }
}
