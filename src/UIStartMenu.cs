/*
 * Drives the start menu: registering a username, starting or resuming a game, choosing a language,
 * toggling sound and quitting. Registration happens in two steps. OnRegisterButtonClicked
 * validates the trimmed name through GameManager and, if it is valid, disables the register button
 * and asks GameSparksManager to rename the player. The outcome comes back through
 * OnRegisterSuccesfully or OnRegisterError, and each path that handles it re-enables the button.
 * ShowMenuReadyToPlay and ShowMenuResumeGame lock the name field and change which action buttons
 * are visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStartMenu : MonoBehaviour
{
    public InputField UsernameField;
    public Text UsernameText;
    public GameObject InformationPanel;
    public Text InformationText;
    public Button RegisterButton;
    public Button PlayButton;
    public Button ResumeGameButton;
    public CanvasGroup LoginRegisterPanel;
    public Dropdown LanguageDropdown;

    public Image SoundImage;
    public Sprite SoundOn;
    public Sprite SoundOff;
    public static bool SoundIsOn;

    private int _languageIndex;

    private void Start()
    {
        // The dropdown index is the language enum's integer value, so the dropdown options must
        // follow the enum order. _languageIndex is stored before the dropdown value is set, so the
        // change callback this triggers returns early instead of calling SetLanguage again.
        int index = (int)LanguageManager.CurrentLanguage;
        _languageIndex = index;
        LanguageDropdown.value = index;
        if(GameManager.Instance.SoundIsOn)
        {
            SoundImage.sprite = SoundOn;
        }
        else
        {
            SoundImage.sprite = SoundOff;
        }
    }

    public void DisableRegister()
    {
        LoginRegisterPanel.interactable = false;
    }

    public void EnableRegister()
    {
        LoginRegisterPanel.interactable = true;
    }

    public void OnRegisterButtonClicked()
    {
        // "Connecting" shows first and is replaced by the error text if validation fails.
        ShowInformation(LanguageManager.GetTextInCurrentLanguage("Connecting"));
        // Reads the displayed text component rather than the InputField's own text property.
        string username = UsernameText.text;
        string loginError = string.Empty;
        username = username.Trim();
        // CheckUsername returns an error message; null or empty means the name is accepted.
        loginError = GameManager.Instance.CheckUsername(username, loginError);

        if (!string.IsNullOrEmpty(loginError))
        {
            ShowInformation(loginError);
        }
        else
        {
            RegisterButton.interactable = false;
            GameSparksManager.Instance.ChangePlayerName(username);
        }
    }

    public void OnPlayButtonClicked()
    {
        GameManager.Instance.OnPlayButtonClicked();
    }

    public void OnResumeGameButtonClicked()
    {
        GameManager.Instance.OnResumeGameButtonClicked();
    }

    public void ShowInformation(string information)
    {
        InformationText.text = information;
        InformationPanel.SetActive(true);
    }

    public void HideInformationPanel()
    {
        InformationText.text = string.Empty;
        InformationPanel.SetActive(false);
    }

    internal void OnRegisterSuccesfully(string username)
    {
        username = username.Trim();
        // A blank name coming back from registration is handled as a generic registration error.
        if (string.IsNullOrEmpty(username))
        {
            OnRegisterError(RegistrationError.Other);
            return;
        }
        RegisterButton.interactable = true;
        GameManager.Instance.OnUsernameSetSuccesfully(username);
    }

    internal void OnRegisterError(RegistrationError error)
    {
        RegisterButton.interactable = true;
        // Any error value not listed below only re-enables the register button and shows no
        // message.
        switch (error)
        {
            case RegistrationError.Timeout:
                ShowInformation(LanguageManager.GetTextInCurrentLanguage("UnableToConnectToServer"));
                break;
            case RegistrationError.UsernameTaken:
                ShowInformation(LanguageManager.GetTextInCurrentLanguage("UsernameTaken"));
                break;
            case RegistrationError.Other:
                ShowInformation(LanguageManager.GetTextInCurrentLanguage("RegistrationOtherError"));
                break;
        }
    }

    internal void ShowMenuReadyToPlay(string username)
    {
        UsernameField.interactable = false;
        UsernameField.text = username;
        RegisterButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
        ResumeGameButton.gameObject.SetActive(false);
    }

    internal void ShowMenuResumeGame()
    {
        UsernameField.interactable = false;
        RegisterButton.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(false);
        ResumeGameButton.gameObject.SetActive(true);
    }

    public void OnLanguageSelected(int languageIndex)
    {
        Debug.Log("Language selected index = " + languageIndex);
        // Reselecting the current language does nothing.
        if(_languageIndex == languageIndex)
        {
            return; 
        }
        _languageIndex = languageIndex;
        GameManager.Instance.SetLanguage(languageIndex);
    }

    public void OnSoundButtonClicked()
    {
        // GameManager flips the sound state and returns the new one, which picks the icon.
        bool soundIsOn = GameManager.Instance.OnSoundButtonClicked();
        if (soundIsOn)
        {
            SoundImage.sprite = SoundOn;
        }
        else
        {
            SoundImage.sprite = SoundOff;
        }
    }

    public void OnQuitGameClicked()
    {
        Application.Quit();
    }
}
