/*
 * A leaderboard panel that, each time it is enabled, slides up from below the screen to its
 * resting spot and asks GameSparksManager for the leaderboard. The reply arrives through
 * OnLeaderboardReceived and replaces the rows. Clicked rows and the search box pass usernames to
 * GameSparksManager.GetQuestionsInfo. Disabling the panel destroys all rows and resets the scroll,
 * so each opening starts empty. The static Instance gives the network side a way to reach the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboard : MonoBehaviour
{
    public UILeaderboardItem ItemPrefab;
    public RectTransform ItemParent;
    public ScrollRect Scroll;
    public GameObject SearchUser;
    public Text UsernameToSearch;
    public InputField UsernameInputField;

    private static UILeaderboard _instance;
    /// <summary>
    /// Captured on the first OnEnable and then kept, so every later tween returns to the same
    /// resting position.
    /// </summary>
    private Vector3? _middlePosition;
    private Vector3 _startPosition;
    private Vector3 _finalPosition;


    private List<UILeaderboardItem> _createdLeaderboardItems = new List<UILeaderboardItem>();

    public static UILeaderboard Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {    
        if (_instance)
        {             
            Debug.LogError("Duplicate UILeaderboard Instance");
            return;
        }
        _instance = this;
    }

    public void OnEnable()
    {    
        if (_middlePosition == null)
        {     
            _middlePosition = transform.position;            
            _startPosition = _middlePosition.Value;
            _finalPosition = _middlePosition.Value;
        }
       
        // The start point sits half the panel's height below the bottom edge, keeping x and z from
        // the resting spot.
        _startPosition = new Vector3(_startPosition.x, -(GetComponent<RectTransform>().sizeDelta.y/2), _startPosition.z);

        _finalPosition = new Vector3(_finalPosition.x, Screen.width + GetComponent<RectTransform>().sizeDelta.y, _finalPosition.z);

        TweenToPosition();
        GameSparksManager.Instance.GetLeaderboard();                                                                                                               
    }

    /// <summary>
    /// Jumps to the start point, then moves to the resting position over 1 second with iTween.
    /// </summary>
    void TweenToPosition()
    {
        transform.position = _startPosition;
        iTween.MoveTo(gameObject, _middlePosition.Value, 1);
    }

    internal void OnLeaderboardReceived(List<LeaderboardSpec> result)
    {

        DisplayItems(result);
    }

    /// <summary>
    /// Destroys old rows back to front so RemoveAt never shifts an index still to be visited. It
    /// then builds one row per spec in the given order and scrolls to the top. An empty list leaves
    /// no rows.
    /// </summary>
    public void DisplayItems(List<LeaderboardSpec> itemsToShow)
    {     
        for (int i = _createdLeaderboardItems.Count - 1; i >= 0; i--)
        {
            UILeaderboardItem item = _createdLeaderboardItems[i];
            _createdLeaderboardItems.RemoveAt(i);
            Destroy(item.gameObject);
        }

        for (int i = 0; i < itemsToShow.Count; i++)
        {
            UILeaderboardItem newItem = Instantiate(ItemPrefab);
            newItem.gameObject.SetActive(true);
            newItem.transform.SetParent(ItemParent, false);
            newItem.SetInfo(itemsToShow[i], this);
            _createdLeaderboardItems.Add(newItem);           
        }

        ResetScroll();
    }

    public void OnDisable()
    {      
        for (int i = _createdLeaderboardItems.Count - 1; i >= 0; i--)
        {
            UILeaderboardItem item = _createdLeaderboardItems[i];
            _createdLeaderboardItems.RemoveAt(i);
            Destroy(item.gameObject);
        }

        ResetScroll();
    }

    public void OnCloseButtonClicked()
    {
        SearchUser.SetActive(false);
        UIManager.Instance.CloseLeaderboardUI();
    }

    public void ResetScroll()
    {
        // 1 is the top of a vertical ScrollRect.
        Scroll.verticalNormalizedPosition = 1;
    }

    internal void OnLeaderboardReceivedError()
    {
    }

    internal void OnItemClicked(Text username)
    {       
        GameSparksManager.Instance.GetQuestionsInfo(username.text);
    }

    public void OnSearchQuestionmarkClicked()
    {
        UsernameInputField.text=string.Empty;
        SearchUser.SetActive(true);
    }

    /// <summary>
    /// Reads the Text shown for the input rather than InputField.text. An empty value skips the
    /// lookup, but the search box still closes.
    /// </summary>
    public void OnSearchUserClicked()
    {
        if (!string.IsNullOrEmpty(UsernameToSearch.text))
            GameSparksManager.Instance.GetQuestionsInfo(UsernameToSearch.text);
        SearchUser.SetActive(false);
    }
}
