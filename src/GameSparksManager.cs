using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// Singleton that talks to the GameSparks backend: signs the device in, sets the player's display
/// name, posts the reputation and questions info, and reads the leaderboard and other players'
/// questions info. Answers come back on a later frame and go to GameManager, the start menu or the
/// leaderboard panel.
/// </summary>
public class GameSparksManager : MonoBehaviour
{
    private const string ReputationLeaderboard = "REPUTATION";
    private const string VersionKey = "version";
    private const string ReputationAttribute = "REP";
    private const string QuestionsInfoAttribute = "QI";
    private const string PlayerNameAttribute = "NAME";

    private static GameSparksManager _instance;

    public static GameSparksManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // A second instance logs an error; Instance keeps pointing at the first.
        if (_instance)
        {
            Debug.LogError("Duplicate GameSparksManager Instance");
        }
        else
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Signs this device in; the display name the server holds for it (blank for a new device) goes
    /// to GameManager.OnDeviceRegisterSuccesfully.
    /// </summary>
    public void RegisterDevice()
    {
        DeviceRequest().Send(response =>
        {
            if (response.HasErrors)
            {
                Debug.LogWarning("Device registration failed: " + response.Errors.JSON);
                RegistrationError error = IsWrongVersion(response.Errors) ? RegistrationError.WrongVersion : IsTimeout(response.Errors) ? RegistrationError.Timeout : RegistrationError.Other;
                GameManager.Instance.OnDeviceRegisterError(error);
            }
            else
            {
                GameManager.Instance.OnDeviceRegisterSuccesfully(response.DisplayName ?? string.Empty);
            }
        });
    }

    /// <summary>
    /// The same sign-in for a device already registered here; the name goes to
    /// GameManager.OnAuthenticationReturn.
    /// </summary>
    public void AuthenticateDevice()
    {
        DeviceRequest().Send(response =>
        {
            if (response.HasErrors)
            {
                Debug.LogWarning("Device authentication failed: " + response.Errors.JSON);
                GameManager.Instance.OnAuthenticationError(IsWrongVersion(response.Errors) ? AuthenticationError.WrongVersion : AuthenticationError.Other);
            }
            else
            {
                GameManager.Instance.OnAuthenticationReturn(response.DisplayName ?? string.Empty);
            }
        });
    }

    /// <summary>
    /// Sets the display name without telling anyone the result.
    /// </summary>
    public void SetDisplayName(string username)
    {
        new ChangeUserDetailsRequest().SetDisplayName(username).Send(response =>
        {
            if (response.HasErrors)
            {
                Debug.LogError("Could not set display name " + username + ": " + response.Errors.JSON);
            }
        });
    }

    /// <summary>
    /// Registers the name the player typed; a name another player holds is refused as UsernameTaken.
    /// </summary>
    public void ChangePlayerName(string username)
    {
        new ChangeUserDetailsRequest().SetDisplayName(username).Send(response =>
        {
            if (response.HasErrors)
            {
                Debug.LogWarning("Could not register " + username + ": " + response.Errors.JSON);
                RegistrationError error = response.Errors.ContainsKey("displayName") ? RegistrationError.UsernameTaken : IsTimeout(response.Errors) ? RegistrationError.Timeout : RegistrationError.Other;
                UIManager.Instance.StartMenuPanel.OnRegisterError(error);
            }
            else
            {
                UIManager.Instance.StartMenuPanel.OnRegisterSuccesfully(username);
            }
        });
    }

    /// <summary>
    /// Posts the player's total reputation, the score of the reputation leaderboard.
    /// </summary>
    public void SendReputationForLeaderboard(int totalReputation)
    {
        SendToCarwashHandler(new LogEventRequest().SetEventKey(CarwashGlobals.CARWASH_HANDLER).SetEventAttribute(ReputationAttribute, totalReputation));
    }

    /// <summary>
    /// Keeps the player's questions info on the server, where other players can look it up.
    /// </summary>
    public void SendQuestionsInfo(string questionsInfo)
    {
        SendToCarwashHandler(new LogEventRequest().SetEventKey(CarwashGlobals.CARWASH_HANDLER).SetEventAttribute(QuestionsInfoAttribute, questionsInfo));
    }

    /// <summary>
    /// Reads the reputation leaderboard, highest first, for UILeaderboard.
    /// </summary>
    public void GetLeaderboard()
    {
        new LeaderboardDataRequest().SetLeaderboardShortCode(ReputationLeaderboard).Send(response =>
        {
            if (response.HasErrors)
            {
                Debug.LogWarning("Could not get the leaderboard: " + response.Errors.JSON);
                UILeaderboard.Instance.OnLeaderboardReceivedError();
                return;
            }
            List<LeaderboardSpec> rows = new List<LeaderboardSpec>();
            foreach (LeaderboardData entry in response.Data)
            {
                rows.Add(new LeaderboardSpec(entry.UserName, (int)entry.Rank, entry.Score.ToString()));
            }
            UILeaderboard.Instance.OnLeaderboardReceived(rows);
        });
    }

    /// <summary>
    /// Looks up the questions info the named player keeps on the server; none (or a failed request)
    /// ends in GameManager.OnEmptyQuestionsInfoReceived.
    /// </summary>
    public void GetQuestionsInfo(string username)
    {
        new LogEventRequest().SetEventKey(CarwashGlobals.CARWASH_GET_PLAYER_INFO).SetEventAttribute(PlayerNameAttribute, username).Send(response =>
        {
            string questionsInfo = null;
            if (response.HasErrors)
            {
                Debug.LogWarning("Could not get the questions info of " + username + ": " + response.Errors.JSON);
            }
            else if (response.ScriptData != null)
            {
                questionsInfo = response.ScriptData.GetString(QuestionsInfoAttribute);
            }

            if (string.IsNullOrEmpty(questionsInfo))
            {
                GameManager.Instance.OnEmptyQuestionsInfoReceived();
            }
            else
            {
                GameManager.Instance.OnGetQuestionsInfoResponse(username, questionsInfo);
            }
        });
    }

    /// <summary>
    /// The device sign-in request; it carries the game's version so the server can refuse an old game.
    /// </summary>
    private DeviceAuthenticationRequest DeviceRequest()
    {
        return new DeviceAuthenticationRequest()
            .SetDeviceId(SystemInfo.deviceUniqueIdentifier)
            .SetScriptData(new GSRequestData().AddString(VersionKey, Application.version));
    }

    private void SendToCarwashHandler(LogEventRequest request)
    {
        request.Send(response =>
        {
            if (response.HasErrors)
            {
                Debug.LogError("Backend event failed: " + response.Errors.JSON);
            }
        });
    }

    private static bool IsWrongVersion(GSData errors)
    {
        return errors.ContainsKey(VersionKey);
    }

    private static bool IsTimeout(GSData errors)
    {
        return errors.GetString("error") == "timeout";
    }
}
