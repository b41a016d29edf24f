using UnityEngine;

/// <summary>
/// An oil leak on the ground. Its star's clicks clear it; left alone, it disappears after its
/// lifetime. Either way it reports to GameManager and removes itself and its star.
/// </summary>
public class OilLeak : MonoBehaviour
{
    /// <summary>
    /// Matches the count UILeakStar starts from.
    /// </summary>
    private const int ClicksToClear = 3;

    private UILeakStar _star;
    private int _clicks;

    internal void Initialize(UILeakStar star, float lifetime)
    {
        _star = star;
        _clicks = 0;
        // Invoke runs on game time, so the leak waits while a question pauses the game.
        Invoke("Disappear", lifetime);
    }

    internal void OnClicked()
    {
        _clicks++;
        if (_clicks < ClicksToClear)
        {
            return;
        }
        CancelInvoke("Disappear");
        GameManager.Instance.OnLeakCleared();
        Remove();
    }

    void Disappear()
    {
        GameManager.Instance.OnLeakDisappeared();
        Remove();
    }

    void Remove()
    {
        Destroy(_star.gameObject);
        Destroy(gameObject);
    }
}
