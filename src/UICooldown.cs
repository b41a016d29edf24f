/*
 * A radial progress display pinned to a world point. It fills over a set duration and then calls
 * its ICooldownUiController back with the stored worker name. SetController must run before
 * StartCountdown, since the countdown reads the duration and the controller.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UICooldown : MonoBehaviour
{
    public float HeightFromTarget = 5f;

    public Image ProgressImage;

    private Vector3 _worldPosition;
    private ICooldownUiController _controller;
    private float _duration;
    private string _workerName;

    public void DisplayInWorldPosition(Vector3 worldPosition)
    {
        _worldPosition = worldPosition;
        StartCoroutine("DisplayInPoint");
    }

    IEnumerator DisplayInPoint()
    {
        while (true)
        {         
            transform.position = Camera.main.WorldToScreenPoint(_worldPosition);
            yield return null;
        }
    }

    public void SetController(ICooldownUiController controller, float duration, string workerName = null)
    {
        _controller = controller;
        _duration = duration;
        _workerName = workerName;
    }

    public void StartCountdown()
    {
        StartCoroutine("DoCountdown");
    }

    /// <summary>
    /// Fill is elapsed time over duration, so with a 2 second duration the image is a quarter full
    /// after 0.5 seconds. A duration of 0 skips the loop and calls back at once.
    /// </summary>
    IEnumerator DoCountdown()
    {
        float timer=0;
        while (timer < _duration)
        {
            timer += Time.deltaTime;
            ProgressImage.fillAmount = timer / _duration;
            yield return null;
        }
        _controller.OnCooldownCompleted(_workerName);
    }
}
