// Stand-in for Unity's UI layout pieces: UnityEngine.UI.ScrollRect and LayoutElement, and
// UnityEngine.CanvasGroup and Canvas (which Unity keeps in the UnityEngine namespace).
// Nothing is laid out or drawn; the components hold what the scripts set and read.
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>A scroll view; the normalized positions are stored (1 = top, 0 = left).</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public float verticalNormalizedPosition = 1f;
        public float horizontalNormalizedPosition = 0f;
    }

    /// <summary>Sizes a layout group gives its child; -1 means unset, as in Unity.</summary>
    public class LayoutElement : MonoBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1f;
        public float minHeight = -1f;
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
        public float flexibleWidth = -1f;
        public float flexibleHeight = -1f;
    }
}

namespace UnityEngine
{
    /// <summary>Settings for a whole UI subtree: Selectable.IsInteractable reads interactable.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    /// <summary>The root of a UI; nothing is drawn.</summary>
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}
