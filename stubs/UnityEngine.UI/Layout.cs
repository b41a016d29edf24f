// Stand-in for Unity's UI layout pieces: UnityEngine.UI.ScrollRect and LayoutElement, and
// UnityEngine.CanvasGroup and Canvas (which Unity keeps in the UnityEngine namespace).
// Nothing is laid out or drawn; the components hold what the scripts set and read.
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>A scroll view; the vertical normalized position is stored (1 = top).</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition = 1f;
    }

    /// <summary>Sizes a layout group gives its child; -1 means unset, as in Unity.</summary>
    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight = -1f;
    }
}

namespace UnityEngine
{
    /// <summary>Settings for a whole UI subtree: Selectable.IsInteractable reads interactable.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public bool ignoreParentGroups;
    }

    /// <summary>The root of a UI; nothing is drawn.</summary>
    public sealed class Canvas : Behaviour
    {
    }
}
