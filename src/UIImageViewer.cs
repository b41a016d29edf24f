/*
 * Shows a sprite passed in by UIManager and asks UIManager to hide the viewer when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageViewer : MonoBehaviour {

    public Image Image;

    public void OnCloseButtonClicked()
    {
        UIManager.Instance.HideImageViewerPanel();
    }

    internal void Initialize(Sprite image)
    {
        Image.sprite = image;
    }
}
