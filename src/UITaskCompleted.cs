/*
 * Shows a task-completion summary card that slides in from below the screen to its placed position
 * and slides up out of view when accepted. The first OnEnable records the placed position as the
 * resting point. Every enable recomputes the off-screen start and end heights from the card's rect
 * height and the screen height. Initialize fills the texts from a TaskCompletedInfo, which only
 * holds values.
 */
using UnityEngine.UI;
using UnityEngine;

public class UITaskCompleted : MonoBehaviour
{
    public Text ReputationText;
    public Text ReputationMaxedText;
    public Text WealthText;
    public Text WasteGeneratedText;
    public Text CorrectAnswersText;

    // Initial position in the middle of the screen
    Vector3? _middlePosition = null;
    // Initial position down-left of the screen
    Vector3 _startPosition;

    /// Final position up-right of the screen
    Vector3 _finalPosition;

    private void OnEnable()
    {
        // Recorded only on the first enable; after a dismissal the transform sits off screen and
        // must not become the resting point.
        if (_middlePosition == null)
        {
            _middlePosition = transform.position;
            _startPosition = _middlePosition.Value;
            _finalPosition = _middlePosition.Value;
        }

        // Use middle position to set the other two positions so that they're at height of middle one
        _startPosition = new Vector3(_startPosition.x, -(GetComponent<RectTransform>().sizeDelta.y / 2), _startPosition.z);
        // The end height is 1.4 times the screen height plus half the rect height; a 1080-pixel
        // screen and a 300-high card give 1662.
        _finalPosition = new Vector3(_finalPosition.x, 1.4f * Screen.height + (GetComponent<RectTransform>().sizeDelta.y / 2), _finalPosition.z);
        TweenToPosition();
    }

    internal void Initialize(TaskCompletedInfo info)
    {
        ReputationText.text = info.ReputationChange.ToString();
        ReputationMaxedText.text = info.ReputationMaxed ? "(maxed)" : string.Empty;
        WealthText.text = info.WealthIncrease.ToString();
        WasteGeneratedText.text = info.WasteProduced.ToString();
        // Shown as correct over total, for example 3/5.
        CorrectAnswersText.text = info.CorrectAnswers + "/" + info.TotalAnswers;
    }

    private void TweenToPosition()
    {
        // Cancels a pending DisableAfterTime from an earlier dismissal, so a card shown again is
        // not hidden by the old timer.
        CancelInvoke();
        transform.position = _startPosition;
        iTween.MoveTo(gameObject, _middlePosition.Value, 1);
    }

    private void TweenOutOfScreen()
    {
        iTween.MoveTo(gameObject, _finalPosition, 1);
        // The one-second delay matches the tween time, so the card is disabled once it has left
        // the screen.
        Invoke("DisableAfterTime", 1);
    }

    private void DisableAfterTime()
    {
        gameObject.SetActive(false);
    }

    public void OnAcceptButtonClicked()
    {
        TweenOutOfScreen();
        // Interactions are re-enabled immediately, while the card is still sliding out.
        UIManager.Instance.EnableInteractions();
    }
}

public class TaskCompletedInfo
{
    public int WealthIncrease;
    public int ReputationChange;
    public int WasteProduced;
    public int TotalAnswers;
    public int CorrectAnswers;
    public bool ReputationMaxed;

    public TaskCompletedInfo(int wealthIncrease, int reputationChange, int wasteProduced, int totalAnswers, int correctAnswers, bool reputationMaxed = false)
    {
        this.WealthIncrease = wealthIncrease;
        this.ReputationChange = reputationChange;
        this.WasteProduced = wasteProduced;
        this.TotalAnswers = totalAnswers;
        this.CorrectAnswers = correctAnswers;
        this.ReputationMaxed = reputationMaxed;
    }
}
