/*
 * Central controller for the screen-space UI, reached through the static Instance set by the first
 * one to wake. It keeps one exclusive panel at a time (start menu, sequence or task completed) in
 * _currentlyActivePanel, hiding the current one before showing another. Overlays such as shop,
 * storage and leaderboard instead disable interaction on DisableableObjectsPanel while open and
 * restore it when closed. It also clones per-object UI templates into that panel and spawns timed
 * small and big messages, replacing any still showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; stays null until the first UIManager has woken, so callers earlier than
    /// that get null.
    /// </summary>
    private static UIManager _instance;

    public UIMainBar MainBar;
    public GameObject TopBar;
    public UIStartMenu StartMenuPanel;
    public UIActionScreenSpace ActionUI;
    public UIUnlockDepartmentSceenSpaceUI UnlockUI;
    public UICooldown CooldownUI;
    public GameObject DisableableObjectsPanel;
    public UISequence SequencePanel;
    public UIStaffCharacteristics StaffCharacteristicsPanel;
    public UIPlayerProfile PlayerProfilePanel;
    public UIShop ShopPanel;
    public UIStorage StoragePanel;
    public UILeaderboard LeaderboardPanel;
    public UIMessage MessagePanel;
    public UISmallMessage SmallMessagePanel;
    public UISmallMessage BigMessagePanel;
    public UITaskCompleted TaskCompletedPanel;
    public UIImageViewer ImageViewerPanel;
    public UIReputationPerDepartment ReputationPanel;
    public GameObject HelpPanel;

    /// <summary>
    /// Sibling positions of the three templates, captured in Awake so each clone lands at the same
    /// draw order as its template.
    /// </summary>
    private int _actionUiIndex;
    private int _cooldownUiIndex;
    private int _unlockDepartmentUiIndex;

    /// <summary>
    /// The one exclusive panel now shown, or Panel.None after it is hidden; HidePanel refuses any
    /// other value.
    /// </summary>
    Panel _currentlyActivePanel;

    private UISmallMessage _lastSmallMessageDisplayed;
    private UISmallMessage _lastBigMessageDisplayed;

    public static UIManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A second instance logs an error and leaves Instance pointing at the first, but still
        // runs the setup below on its own references.
        if (_instance)
        {
            Debug.LogError("Duplicate UIManager Instance");
        }
        else
        {
            _instance = this;
        }
        // Instantiate copies the active state, so clones from the ActionUI and CooldownUI
        // templates start inactive after this.
        HideAllPanels();
        _actionUiIndex = ActionUI.GetComponent<RectTransform>().GetSiblingIndex();
        _cooldownUiIndex = CooldownUI.GetComponent<RectTransform>().GetSiblingIndex();
        _unlockDepartmentUiIndex = UnlockUI.GetComponent<RectTransform>().GetSiblingIndex();
    }

	void HideAllPanels()
	{
		MainBar.gameObject.SetActive(false);
        TopBar.SetActive(false);
		ActionUI.gameObject.SetActive(false);
		CooldownUI.gameObject.SetActive(false);
    }

    internal void ShowStartMenuWithRegisterDisabled()
    {
        ShowPanel(Panel.StartMenu);
        StartMenuPanel.DisableRegister();
    }

    internal void EnableRegisterMenu()
    {
        StartMenuPanel.EnableRegister();
    }

    public void ShowStartMenu()
    {
        ShowPanel(Panel.StartMenu);
    }

    public void ShowGameMenu()
    {
        // Time scale 0 stops time-based updates while the game menu is open.
        Time.timeScale = 0;
        ShowPanel(Panel.StartMenu);
        StartMenuPanel.ShowMenuResumeGame();
        HideInformationPanel();
    }

    public void ShowPanel(Panel panel)
    {
        // Hiding first keeps at most one exclusive panel visible; with nothing shown the current
        // value is Panel.None, which DisplayPanel ignores.
        HideCurrentPanel();
        DisplayPanel(panel, true);
    }

    void HideCurrentPanel()
    {
        HidePanel(_currentlyActivePanel);
    }

    private void HidePanel(Panel panel)
    {
        // Only the tracked panel can be hidden: for example HideStartMenu while the sequence panel
        // is shown only logs an error and changes nothing.
        if (_currentlyActivePanel != panel)
        {
            Debug.LogError(panel + " is not the currently active panel");
            return;
        }
        Debug.Log("setting panel " + panel + " to invisible");
        DisplayPanel(panel, false);
    }

    void DisplayPanel(Panel panel, bool visibility)
    {

        // Only StartMenu, Sequence and TaskCompleted have objects here; any other value logs an
        // error but is still recorded as active below.
        switch (panel)
        {
            case Panel.None:
                break;
            case Panel.StartMenu:
                StartMenuPanel.gameObject.SetActive(visibility);
                break;
            case Panel.Sequence:
                SequencePanel.gameObject.SetActive(visibility);
                break;
            case Panel.TaskCompleted:
                TaskCompletedPanel.gameObject.SetActive(visibility);
                break;
            default:
                Debug.LogError("Unknown type of panel " + panel);
                break;
        }
        _currentlyActivePanel = visibility ? panel : Panel.None;

    }

    public UIActionScreenSpace GetActionUI()
    {
        // The clone is parented with worldPositionStays false so it takes its layout from
        // DisableableObjectsPanel, then moved to the template's sibling index and reset to unit
        // scale; the caller owns the returned object.
        UIActionScreenSpace actionUi = Instantiate(ActionUI);
        actionUi.gameObject.transform.SetParent(DisableableObjectsPanel.transform, false);
        actionUi.GetComponent<RectTransform>().SetSiblingIndex(_actionUiIndex);
        actionUi.transform.localScale = Vector3.one;
        return actionUi;
    }

    public UIUnlockDepartmentSceenSpaceUI GetUnlockDepartmentUI()
    {
        UIUnlockDepartmentSceenSpaceUI unlockUi = Instantiate(UnlockUI);
        unlockUi.gameObject.transform.SetParent(DisableableObjectsPanel.transform, false);
        unlockUi.GetComponent<RectTransform>().SetSiblingIndex(_unlockDepartmentUiIndex);
        unlockUi.transform.localScale = Vector3.one;
        return unlockUi;
    }

    public UICooldown GetCooldownUI()
    {
        UICooldown cooldownUi = Instantiate(CooldownUI);
        cooldownUi.gameObject.transform.SetParent(DisableableObjectsPanel.transform, false);
        cooldownUi.GetComponent<RectTransform>().SetSiblingIndex(_cooldownUiIndex);
        cooldownUi.transform.localScale = Vector3.one;
        return cooldownUi;
    }

    internal void ShowGamePlayPanels()
    {
        MainBar.gameObject.SetActive(true);
        TopBar.SetActive(true);
    }

	public void HideInformationPanel()
	{
		StartMenuPanel.HideInformationPanel ();
	}

	/// <summary>
	/// Defaults to setting wealth at once, without the counting animation.
	/// </summary>
	internal void SetUiInfo(CarwashPlayerInfoSpec playerInfo, bool setInfoWithTween = false)
	{
		MainBar.SetUiInfo (playerInfo, setInfoWithTween);
	}

	internal void UpdateUiInfo(CarwashPlayerInfoSpec playerInfo)
	{
		MainBar.UpdateUiInfo (playerInfo);
	}

    internal void EnableInteractions()
    {
        // The CanvasGroup flag turns off every control under DisableableObjectsPanel; overlays
        // such as shop, storage and leaderboard disable it on open and re-enable it in their close
        // methods.
        DisableableObjectsPanel.GetComponent<CanvasGroup>().interactable = true;
    }

    internal void DisableInterations()
    {
        DisableableObjectsPanel.GetComponent<CanvasGroup>().interactable = false;
    }

    public void OnCollectMaterialsButtonClicked()
    {
        GameManager.Instance.OnEmptyMaterialsButtonClicked();
    }

    public void OnStorageButtonClicked()
    {
        ShowStorageUI();
    }

    public void OnMoneyButtonClicked()
    {
        ShopPanel.gameObject.SetActive(true);
        DisableInterations();
    }

    internal void CloseShopUI()
    {
        ShopPanel.gameObject.SetActive(false);
        EnableInteractions();
    }

    internal void OnItemsBought(List<ItemBought> itemsBought, int totalCost)
    {
        // The shop is closed and interaction restored before GameManager handles the purchase.
        CloseShopUI();
        GameManager.Instance.OnItemsBought(itemsBought, totalCost);
    }

    internal void ShowStorageUI()
    {
        DisableInterations();
        StoragePanel.gameObject.SetActive(true);
    }

    public void ShowLeaderboardUI()
    {
        DisableInterations();
        LeaderboardPanel.gameObject.SetActive(true);
    }

    internal void CloseStorageUI()
    {
        StoragePanel.gameObject.SetActive(false);
        EnableInteractions();
    }

    internal void CloseLeaderboardUI()
    {
        LeaderboardPanel.gameObject.SetActive(false);
        EnableInteractions();
    }

    internal void DisplayInfo(string text)
    {
        StartMenuPanel.ShowInformation(text);
    }

    internal void HideStartMenu()
    {
        HidePanel(Panel.StartMenu);
    }

    internal bool ShowWorkerStatistics(WorkerSpec workerSpec)
    {
        // Acts as a toggle: asking again for the worker already shown hides the panel and returns
        // false; any other case shows that worker and returns true.
        if (StaffCharacteristicsPanel.gameObject.activeInHierarchy &&
            StaffCharacteristicsPanel.Displaying(workerSpec.Name))
        {
            StaffCharacteristicsPanel.gameObject.SetActive(false);
            return false;
        }
        else
        {
            StaffCharacteristicsPanel.Show(workerSpec);
            StaffCharacteristicsPanel.gameObject.SetActive(true);
            return true;
        }
    }

    internal void ShowMessageWithTwoButtons(string header, string bodyText, string greenButtonText, string redButtonText
        , System.Action onGreenButtonClicked, System.Action onRedButtonClicked, bool isDispose = false)
    {
        // With isDispose true, UIMessage routes its buttons to GameManager's disposal actions
        // instead of the two callbacks.
        MessagePanel.SetContent(header, bodyText, greenButtonText, redButtonText,
            onGreenButtonClicked, onRedButtonClicked, isDispose);
        MessagePanel.gameObject.SetActive(true);
    }

    internal void ShowSmallMessageAndHideAfterTime(string header, string body, int seconds)
    {
        // Only the last small message is tracked; if it is still showing it slides out before the
        // new clone appears.
        if (_lastSmallMessageDisplayed != null && _lastSmallMessageDisplayed.isActiveAndEnabled)
        {
            _lastSmallMessageDisplayed.TweenOutOfScreen();
        }
        var smallMessage = Instantiate(SmallMessagePanel);
        // Parented to this manager's transform without keeping world position, so it uses the
        // canvas layout; the clone is then shown and told to hide after the given seconds.
        smallMessage.transform.SetParent(transform, false);
        smallMessage.SetContent(header, body);
        smallMessage.gameObject.SetActive(true);
        smallMessage.HideAfterSeconds(seconds);
        _lastSmallMessageDisplayed = smallMessage;
    }

    internal void ShowBigMessageAndHideAfterTime(string header, string body, int seconds)
    {
        // Big messages are tracked separately, so a big and a small message can show together.
        if (_lastBigMessageDisplayed != null && _lastBigMessageDisplayed.isActiveAndEnabled)
        {
            _lastBigMessageDisplayed.TweenOutOfScreen();
        }
        var bigMessage = Instantiate(BigMessagePanel);
        bigMessage.transform.SetParent(transform, false);
        bigMessage.SetContent(header, body);
        bigMessage.gameObject.SetActive(true);
        bigMessage.HideAfterSeconds(seconds);
        _lastBigMessageDisplayed = bigMessage;
    }

    public void ShowSequencePanel(Worker worker, MaintenanceStage stage, QuestionSpec questionSpec, bool isDisposeQuestion, float progress)
    {
        // Interactions are disabled and the message and staff panels closed before the sequence is
        // initialized, so it opens with its content already set.
        DisableInterations();
        MessagePanel.gameObject.SetActive(false);
        StaffCharacteristicsPanel.gameObject.SetActive(false);
        SequencePanel.Initialize(worker, stage, questionSpec, isDisposeQuestion, progress);
        ShowPanel(Panel.Sequence);
    }

    internal void HideSequencePanel()
    {
        HidePanel(Panel.Sequence);
    }

    public void ShowImageViewerPanel(Sprite image)
    {
        DisableInterations();
        ImageViewerPanel.Initialize(image);
        ImageViewerPanel.gameObject.SetActive(true);
    }

    internal void HideImageViewerPanel()
    {
        ImageViewerPanel.gameObject.SetActive(false);
    }

    public void ShowTaskCompletedPanel(TaskCompletedInfo info)
    {
        DisableInterations();
        StaffCharacteristicsPanel.gameObject.SetActive(false);
        TaskCompletedPanel.Initialize(info);
        ShowPanel(Panel.TaskCompleted);
    }

    internal void ShowAnswerMessage(bool isCorrectAnswer)
    {
        // Both answers use localized texts and a 4 second small message.
        if (isCorrectAnswer)
        {
            ShowSmallMessageAndHideAfterTime(LanguageManager.GetTextInCurrentLanguage("CorrectAnswerTitle"), LanguageManager.GetTextInCurrentLanguage("CorrectAnswerMessage"), 4);
        }
        else
        {
            ShowSmallMessageAndHideAfterTime(LanguageManager.GetTextInCurrentLanguage("WrongAnswerTitle"), LanguageManager.GetTextInCurrentLanguage("WrongAnswerMessage"), 4);
        }
    }

    internal void ShowDisposeAreaFull()
    {
        ShowBigMessageAndHideAfterTime(LanguageManager.GetTextInCurrentLanguage("DisposeAreaFullTitle"), LanguageManager.GetTextInCurrentLanguage("DisposeAreaFullMessage"), 6);
    }

    internal void UpdateReputations(int totalReputation)
    {
        // Per-department values come from GameManager's dictionary, which must contain every
        // department SetReputations reads.
        ReputationPanel.SetReputations(totalReputation, GameManager.Instance.DepartmentToReputation);
    }

    public void OnHelpButtonClicked()
    {
        // Toggles on the panel's current state; the help panel's close button calls this too, so
        // there it hides the panel.
        HelpPanel.SetActive(!HelpPanel.activeInHierarchy);
    }

    internal void ShowMenuReadyToPlay(string username)
    {
        StartMenuPanel.ShowMenuReadyToPlay(username);
    }

    internal void ShowPlayerInfo(string playerName, List<ReputationForDepartment> list)
    {
        // Profiles open only from a visible leaderboard; calls at other times are ignored.
        if (!LeaderboardPanel.isActiveAndEnabled)
        {
            return;
        }
        PlayerProfilePanel.DisplayInfo(playerName, list);
        PlayerProfilePanel.gameObject.SetActive(true);
    }
}
