/*
 * A clickable screen-space marker that follows a world point and passes clicks, with the worker
 * name given to Initialize, to its IActionUiController. Initialize must run before a click, since
 * OnClicked uses the stored controller.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class UIActionScreenSpace : MonoBehaviour
{
    public float HeightFromTarget = 5f;

    private Vector3 _worldPosition;
    private IActionUiController _controller;
    private string _workerName;

    public void Initialize(IActionUiController controller, string workerName= null)
    {
        _controller = controller;
        _workerName = workerName;
    }

   
    public void DisplayInWorldPosition(Vector3 worldPosition)
    {
        _worldPosition = worldPosition;
        StartCoroutine("DisplayInPoint");
    }

    /// <summary>
    /// Re-projects the stored point through the main camera every frame, so the marker tracks
    /// camera moves; the loop never ends on its own.
    /// </summary>
    IEnumerator DisplayInPoint()
    {
        while (true)
        {         
            transform.position = Camera.main.WorldToScreenPoint(_worldPosition);
            yield return null;
        }
    }

  
    public void OnClicked()
    {
        _controller.OnActionUiClicked(_workerName);
    }
}
