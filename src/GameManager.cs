/*
 * Runs one play session of a car-service game as a scene-wide singleton. Awake applies the saved
 * sound and language settings. Start then checks PlayerPrefs and the local save file to choose
 * between registering the device with GameSparks and authenticating it, and GameSparksManager
 * callbacks come back here to write default data or load existing data before the start menu is
 * shown. After Play, gameplay events (answered questions, finished disposals, departing cars,
 * purchases, leaks) change wealth through CarwashPlayer and per-department reputation in three
 * parallel dictionaries, then refresh UIManager. The reputation updates read keys through the
 * indexer, so the keys must already exist, and SetReputations is what adds them.
 */
using GameSparks.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static GameSparksManager;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Spawn slots for workers. RandomWorkerPositionAvailability holds one flag per slot at the
    /// same index, and Awake builds it from this list's count.
    /// </summary>
    public List<Transform> RandomWorkerPositions;

    /// <summary>
    /// Used when no "Language" preference exists, and LegislationText is shown only while this
    /// index is the active language.
    /// </summary>
    private const int DefaultLanguageIndex = 0;

    /// <summary>
    /// PlayerPrefs key whose value 1 marks the device as registered. Changing the string makes
    /// every existing install look unregistered, so Start sends it down the register path.
    /// </summary>
    private const string DeviceRegisteredKey = "DeviceRegistered12";
    /// <summary>
    /// Appended to the username to build the save file name given to Serializer.
    /// </summary>
    private const string DataFileExtension = ".gd1";

    /// <summary>
    /// PlayerPrefs key that stores the username, which is also the base of the save file name.
    /// </summary>
    private const string PlayerUsername = "PlayerUsername";

    /// <summary>
    /// Its count sets the next unlock price in GetNextDepartmentUnlockCost, and the whole list is
    /// handed to UnlockedDepartmentsManager.
    /// </summary>
    public List<CarMaintenance> UnlockedDepartments;

    /// <summary>
    /// Searched by Id in GetItemSpecFromId, and the first match is returned.
    /// </summary>
    public List<ItemSpec> ItemsForShop;

    /// <summary>
    /// Set by the first Awake. A later instance logs an error, leaves this unchanged and still runs
    /// the rest of its own Awake.
    /// </summary>
    private static GameManager _instance;

    /// <summary>
    /// Assigned in Start, as is _localPlayer. Any method that uses them before Start has run throws
    /// a NullReferenceException.
    /// </summary>
    private UIManager _uiManagerInstance;

    private CarwashPlayer _localPlayer;

    public AudioSource ButtonClickAudioSource;

    /// <summary>
    /// Its Capacity is the divisor when disposal reputation is split across materials.
    /// </summary>
    public DisposeAreaALL DisposeAreaALL;

    /// <summary>
    /// Scanned in order by GetIconForBonus.
    /// </summary>
    public List<BonusToIcon> BonusToIcon;

    /// <summary>
    /// Its CreateLeak is reached only through the Invoke chain started in StartGame.
    /// </summary>
    public LeaksManager LeaksManager;

    [HideInInspector]
    public List<Department> AllDepartments;

    [HideInInspector]
    public List<CarSpawner> CarSpawners = new List<CarSpawner>();

    [HideInInspector]
    public List<bool> RandomWorkerPositionAvailability = new List<bool>();

    [HideInInspector]
    public Dictionary<CarMaintenance, DisposeArea> MaintenanceTypeToDisposeArea = new Dictionary<CarMaintenance, DisposeArea>();

    /// <summary>
    /// Assignment through the indexer lets a later department replace an earlier one for the same
    /// type. OnAnswerClicked looks up worker.Section here.
    /// </summary>
    public Dictionary<CarMaintenance, Department> MaintenaceTypeToDepartment = new Dictionary<CarMaintenance, Department>();

    public float RandomEventProbability = 0.3f;

    public int FillGasReward = 20;

    /// <summary>
    /// Charged once in OnDisposeAreaFull each time a dispose area fills up.
    /// </summary>
    public int DisposeAreaFullWealthDecrease = 200;

    /// <summary>
    /// Scaled by the correct-answer fraction and the worker's wealth bonus. With 0.8 correct and a
    /// bonus of 1 the reward is 400.
    /// </summary>
    public int CompleteTaskWealthIncrease = 500;

    /// <summary>
    /// Multiplied by the worker's integer WealthDecreaseBonus when a task fails.
    /// </summary>
    public int CompleteTasWealthDecrease = 100;

    /// <summary>
    /// Scaled by how full the dispose area is, in IncreaseReputationForDepartments.
    /// </summary>
    public int OnCollectMaterialsProperlyReputationIncreaseAmount = 10;

    public int OnThrowMaterialsAtSeaReputationReductionAmount = 10;

    /// <summary>
    /// Also the minimum wealth that PlayerWantsToDisposeProperly accepts.
    /// </summary>
    public int OnCollectMaterialsProperlyWealthReduceAmount = 50;

    public int ExpertiseGainOnTaskCompletedSuccesfully = 2;

    /// <summary>
    /// Scaled the same way as the wealth reward. With 0.6 correct and a bonus of 1 the gain is 30,
    /// truncated to an int.
    /// </summary>
    public int ReputationGainForPerfectTask = 50;

    public int ReputationLoseOnTaskFail = 50;

    public int ReputationLoseOnCarLeave = 10;

    /// <summary>
    /// Cap per department. The total is a sum of departments, so seven departments can reach at
    /// most 1400.
    /// </summary>
    public int MaxReputationPerDepartment = 200;

    /// <summary>
    /// These three dictionaries must share the same keys, because GetReputationPerDepartment and
    /// GetPlayerQuestionsInfo index the other two with keys taken from this one.
    /// </summary>
    public Dictionary<CarMaintenance, int> DepartmentToReputation = new Dictionary<CarMaintenance, int>();
    public Dictionary<CarMaintenance, int> DepartmentToQuestionsAnswered = new Dictionary<CarMaintenance, int>();
    public Dictionary<CarMaintenance, int> DepartmentToQuestionsAnsweredCorrectly = new Dictionary<CarMaintenance, int>();

    /// <summary>
    /// Multiplied by the count of unlocked departments. With one unlocked the next unlock costs
    /// 500, and with two it costs 1000.
    /// </summary>
    public int UnlockBaseDepartmentCost = 500;
    public int LeakClearedWealthIncrease = 20;
    /// <summary>
    /// The int overload of Random.Range excludes the maximum, so leaks come every 20 to 29 seconds
    /// of scaled time. Invoke uses scaled time, so paused time holds the leak back.
    /// </summary>
    public int MinimumLeakInterval = 20;
    public int MaximumLeakInterval = 30;

    /// <summary>
    /// Mirrors the "Sound" preference and drives AudioListener.pause.
    /// </summary>
    public bool SoundIsOn;

    public GameObject LegislationText;

    public int TestCoins;

    /// <summary>
    /// Set true only for a newly chosen username. OnPlayButtonClicked then opens help before the
    /// game starts.
    /// </summary>
    private bool _isFirstTimePlaying;

    /// <summary>
    /// Returns null until some GameManager has run Awake.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            return _instance;
        }
    }

   
    /// <summary>
    /// Context-menu testing actions that change wealth by TestCoins. They need _localPlayer, so
    /// they only work after Start.
    /// </summary>
    [ContextMenu("IncreaseWealth")]
    public void IncreaseWealth()
    {
        _localPlayer.IncreaseWealthAndSaveData(TestCoins);
        _uiManagerInstance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
    }

    [ContextMenu("ReduceWealth")]
    public void ReduceWealth()
    {
        _localPlayer.ReduceWealthAndSaveData(TestCoins);
        _uiManagerInstance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
    }

    /// <summary>
    /// Applies the stored sound and language settings before any Start runs. SetLanguage also
    /// writes the language back and needs LegislationText assigned.
    /// </summary>
    private void Awake()
    {
        if (_instance)
        {
            Debug.LogError("Duplicate GameManager Instance");
        }
        else
        {
            _instance = this;
        }

        // Appends one true flag for each transform, so the two lists keep matching indices.
        for (int i = 0; i < RandomWorkerPositions.Count; i++)
        {
            RandomWorkerPositionAvailability.Add(true);
        }

        // Sound defaults to on when no preference has been saved.
        int saveValue = 1;
        if (PlayerPrefs.HasKey("Sound"))
        {
            saveValue = PlayerPrefs.GetInt("Sound");
        }

        SoundIsOn = saveValue == 1;

        // Pausing the listener mutes all audio while sound is off.
        AudioListener.pause = !SoundIsOn;

        int defaultLang = DefaultLanguageIndex;
        if(PlayerPrefs.HasKey("Language"))
        {
            defaultLang = PlayerPrefs.GetInt("Language");
        }

        SetLanguage(defaultLang);
    }

    /// <summary>
    /// A coroutine so that the "Connecting" message can stay up for a second before polling begins.
    /// The polling coroutines run on their own and Start does not wait for them.
    /// </summary>
    private IEnumerator Start()
    {
        _uiManagerInstance = UIManager.Instance;
        _localPlayer = new CarwashPlayer();

        _isFirstTimePlaying = false;

        _uiManagerInstance.ShowStartMenuWithRegisterDisabled();

        // The register path is taken if any check fails: the flag is missing or not 1, the stored
        // name is empty or only whitespace, or its save file fails to load. A device flagged as
        // registered but missing its file therefore goes back to the server.
        if (!PlayerPrefs.HasKey(DeviceRegisteredKey) || PlayerPrefs.GetInt(DeviceRegisteredKey) != 1 || string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerUsername)) || string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerUsername).Trim()) || Serializer.LoadPlayerData(PlayerPrefs.GetString(PlayerUsername) + DataFileExtension) == null)
        {
            _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("Connecting"));
            yield return new WaitForSeconds(1);
            Debug.Log("not registered on device trying to get info from server");
            StartCoroutine(WaitForGamesparksToInitializeAndConnect());
        }
        else
        {
            _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("Loading"));
            StartCoroutine(WaitForGamesparksToInitializeAndAuthenticate());
        }
    }

    /// <summary>
    /// The local username wins. If the server name is empty, whitespace or different, the stored
    /// name is pushed to GameSparks before local data is loaded.
    /// </summary>
    public void OnAuthenticationReturn(string username)
    {
        Debug.Log("registered on device - loading game");

        if (string.IsNullOrEmpty(username)||string.IsNullOrEmpty(username.Trim())|| !PlayerPrefs.GetString(PlayerUsername).Equals(username))
        {
            GameSparksManager.Instance.SetDisplayName(PlayerPrefs.GetString(PlayerUsername));
        }

        LoadPlayerDataAndShowMenuWithPlayButton(PlayerPrefs.GetString(PlayerUsername));
        _uiManagerInstance.EnableRegisterMenu();
    }

    /// <summary>
    /// The file is named from the player's Name, so it matches the file
    /// LoadPlayerDataAndShowMenuWithPlayButton reads only while Name equals the stored username.
    /// </summary>
    public void SaveData()
    {
        Serializer.SavePlayerData(_localPlayer.Name + DataFileExtension, _localPlayer.GetPlayerInfo());
    }

    /// <summary>
    /// Reads the save file for the given name into the player and then switches the UI to the
    /// play-ready menu.
    /// </summary>
    private void LoadPlayerDataAndShowMenuWithPlayButton(string username)
    {
        Debug.Log("loading local player data from phone and showing menu");
        _localPlayer.SetInfo(Serializer.LoadPlayerData(username + DataFileExtension));
        _uiManagerInstance.ShowMenuReadyToPlay(_localPlayer.Name);
        _uiManagerInstance.HideInformationPanel();
    }

    /// <summary>
    /// On a first session help opens before StartGame.
    /// </summary>
    public void OnPlayButtonClicked()
    {
        _uiManagerInstance.HideStartMenu();
        if (_isFirstTimePlaying)
        {
            _uiManagerInstance.OnHelpButtonClicked();
        }
        StartGame();
    }

    public void OnResumeGameButtonClicked()
    {
        // Undoes the timeScale of 0 set in DisplayQuestion.
        Time.timeScale = 1;
        _uiManagerInstance.HideStartMenu();
    }

    /// <summary>
    /// Polls GS.Available once a second, up to 10 times with the first check after one second. It
    /// calls RegisterDevice at most once and then stops, and if every poll fails it only shows a
    /// message.
    /// </summary>
    public IEnumerator WaitForGamesparksToInitializeAndConnect()
    {
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(1);
            if (GS.Available)
            {
                GameSparksManager.Instance.RegisterDevice();
                yield break;
            }
        }
        _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("UnableToConnectToServer"));
        Debug.Log("check internet connection and try again");
    }

    /// <summary>
    /// Gives GameSparks up to 5 seconds. On timeout it falls back to offline play with the local
    /// file, which Start confirmed loads before choosing this path.
    /// </summary>
    public IEnumerator WaitForGamesparksToInitializeAndAuthenticate()
    {
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(1);
            if (GS.Available)
            {
                GameSparksManager.Instance.AuthenticateDevice();
                yield break;
            }
        }
        LoadPlayerDataAndShowMenuWithPlayButton(PlayerPrefs.GetString(PlayerUsername));
        _uiManagerInstance.EnableRegisterMenu();
    }

    /// <summary>
    /// An empty or whitespace name from the server means the device is unknown, so the player is
    /// asked to register. Otherwise fresh default data is written under the trimmed name, replacing
    /// any local file with that name.
    /// </summary>
    internal void OnDeviceRegisterSuccesfully(string username)
    {
        Debug.Log(username);
        if (string.IsNullOrEmpty(username)||string.IsNullOrEmpty(username.Trim()))
        {
            _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("PleaseRegister"));
            _uiManagerInstance.EnableRegisterMenu();
            Debug.Log("Could not get info for this device from server...normal register");
            _uiManagerInstance.ShowStartMenu();
        }
        else
        {
            username = username.Trim();
            Debug.Log("player was previsously registered with this device...loading game from start");
            _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("Loading"));
            _uiManagerInstance.EnableRegisterMenu();
            InitializePlayerAndLoadGame(username);
        }
    }

    internal void OnDeviceRegisterError(RegistrationError registrationError)
    {
        // Any value other than WrongVersion shows the generic message, but only Other re-enables
        // the register menu.
        if(registrationError == RegistrationError.WrongVersion)
        {
            _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("WrongGameVersion"));
        }
        else
        {
            _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("RegistrationNotCompleted"));
        }
        if (registrationError == RegistrationError.Other)
        {
            _uiManagerInstance.EnableRegisterMenu();
        }
        Debug.Log("Could not connect to server, check connection and try again");
    }

    /// <summary>
    /// Only shows a message. Unlike the authentication timeout, this path loads no local data.
    /// </summary>
    internal void OnAuthenticationError(AuthenticationError authenticationError)
    {
        if (authenticationError == AuthenticationError.WrongVersion)
        {
            _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("WrongGameVersion"));
        }
        else
        {
            _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("UnableToConnectToServer"));
        }
        Debug.Log("Could not authenticate player");
    }

    /// <summary>
    /// The else-if chain appends at most one message per call, checked in the order missing,
    /// illegal characters, too short, too long. The regex accepts the empty string, so empty input
    /// is caught first. For example, "abc" gets the short message, "ab cd" gets the
    /// illegal-characters message, and a 13-letter name gets the too-long message. Names of 4 to 12
    /// ASCII letters, digits or underscores return loginError unchanged.
    /// </summary>
    public string CheckUsername(string username, string loginError)
    {
        Regex rgx = new Regex(@"^[a-zA-Z0-9_]*$");
        if (string.IsNullOrEmpty(username))
        {
            loginError += LanguageManager.GetTextInCurrentLanguage("UsernameMissingMessage") + "\n";
        }
        else if (!rgx.IsMatch(username))
        {
            loginError += LanguageManager.GetTextInCurrentLanguage("UsernameIllegalCharacters") + "\n";
        }
        else if (username.Length < 4)
        {
            loginError += LanguageManager.GetTextInCurrentLanguage("UsernameIsShortMessage") + "\n";
        }
        else if (username.Length > 12)
        {
            loginError += LanguageManager.GetTextInCurrentLanguage("UsernameIsTooLongMessage") + "\n";
        }
        return loginError;
    }

    internal void OnUsernameSetSuccesfully(string username)
    {
        Debug.Log(username);
        Debug.Log("player was newly registered with this device...loading game from start");
        _uiManagerInstance.DisplayInfo(LanguageManager.GetTextInCurrentLanguage("Loading"));
        _isFirstTimePlaying = true;
        InitializePlayerAndLoadGame(username);
    }

    /// <summary>
    /// The default file is written before the registered flag, and PlayerPrefs.Save flushes both.
    /// The data is then read back through the same file that SaveData later writes.
    /// </summary>
    private void InitializePlayerAndLoadGame(string username)
    {
        CarwashPlayerInfoSpec defaultData = GetDefaultPlayerData();
        defaultData.Name = username;
        Serializer.SavePlayerData(username + DataFileExtension, defaultData);

        PlayerPrefs.SetString(PlayerUsername, username);
        PlayerPrefs.SetInt(DeviceRegisteredKey, 1);
        PlayerPrefs.Save();
        Debug.LogError("Check this");
        LoadPlayerDataAndShowMenuWithPlayButton(username);
    }

    /// <summary>
    /// The choice is persisted first, then pushed to the language and question managers, and
    /// finally the static text refreshers redraw visible labels in the new language.
    /// </summary>
    public void SetLanguage(int lang)
    {
        PlayerPrefs.SetInt("Language", lang);
        PlayerPrefs.Save();
        LanguageManager.SetLanguage(lang);
        QuestionsManager.SetLanguage(lang);
        LegislationText.SetActive(lang == DefaultLanguageIndex);
        SetMultilingualText.UpdateTexts();
        MultilingualUI.UpdateTexts();
    }

    /// <summary>
    /// Default save data: one starting worker, only GasPump unlocked, and zero reputation and
    /// question counts for seven departments. GasPump has no reputation entry. The name starts
    /// empty and InitializePlayerAndLoadGame fills it in.
    /// </summary>
    private CarwashPlayerInfoSpec GetDefaultPlayerData()
    {
        WorkerSpec playerWorker = new WorkerSpec();
        playerWorker.Name = "Jack";
        playerWorker.Health = 100;
        playerWorker.Expertise = 0;

        List<CarMaintenance> unlockedDepartments = new List<CarMaintenance>();
        unlockedDepartments.Add(CarMaintenance.GasPump);

        List<DisposedMaterialSpec> startingEmptyMaterials = new List<DisposedMaterialSpec>();

        List<ReputationForDepartment> defaultReputations = new List<ReputationForDepartment>();
        defaultReputations.Add(new ReputationForDepartment(CarMaintenance.Battery, 0, 0, 0));
        defaultReputations.Add(new ReputationForDepartment(CarMaintenance.BrakeFluid, 0, 0, 0));
        defaultReputations.Add(new ReputationForDepartment(CarMaintenance.CarWash, 0, 0, 0));
        defaultReputations.Add(new ReputationForDepartment(CarMaintenance.CoolingFluid, 0, 0, 0));
        defaultReputations.Add(new ReputationForDepartment(CarMaintenance.Oil, 0, 0, 0));
        defaultReputations.Add(new ReputationForDepartment(CarMaintenance.Paint, 0, 0, 0));
        defaultReputations.Add(new ReputationForDepartment(CarMaintenance.Tire, 0, 0, 0));

        CarwashPlayerInfoSpec defaultData = new CarwashPlayerInfoSpec(string.Empty, 1000, 1, defaultReputations, new List<ItemBought>(), new List<WorkerSpec> { playerWorker }, unlockedDepartments, startingEmptyMaterials);
        return defaultData;
    }

    /// <summary>
    /// Order matters here: panels and reputation display come first, then buildings, spawners and
    /// worker health, and last the first leak timer.
    /// </summary>
    public void StartGame()
    {
        _uiManagerInstance.ShowGamePlayPanels();
        _uiManagerInstance.SetUiInfo(_localPlayer.GetPlayerInfo(), false);
        _uiManagerInstance.UpdateReputations(GetTotalReputation());
        UnlockedDepartmentsManager.Instance.SetUnlockedBuildings(UnlockedDepartments);
        foreach(CarSpawner spawner in CarSpawners)
        {
            if(spawner is MainCarSpawner)
            {
                (spawner as MainCarSpawner).SetMaintenanceIntervalForPlayerLevel(_localPlayer.GetPlayerInfo().Level);
            }
            spawner.StartSpawning();
        }
        StaffManager.Instance.BeginIncreasingHealth();

        // Invoke finds the method by its string name, so renaming CreateLeak silently stops all
        // leaks. Each leak is followed by one new timer in OnLeakCleared or OnLeakDisappeared,
        // which keeps a single chain running.
        Invoke("CreateLeak", UnityEngine.Random.Range(MinimumLeakInterval, MaximumLeakInterval));
    }

    private void CreateLeak()
    {
        LeaksManager.CreateLeak();
    }

    /// <summary>
    /// Claims the lowest free slot and marks it taken. It returns -1 when every slot is used, and
    /// the caller must hand the index back to FreeWorkerPosition.
    /// </summary>
    public int GetFreeWorkerPositionIndex()
    {
        for (int i = 0; i < RandomWorkerPositions.Count; i++)
        {
            if (RandomWorkerPositionAvailability[i])
            {
                RandomWorkerPositionAvailability[i] = false;
                return i;
            }
        }
        return -1;
    }

    internal void AddDisposeArea(CarMaintenance type, DisposeArea disposeArea)
    {
        // Throws ArgumentException if the type is already registered.
        MaintenanceTypeToDisposeArea.Add(type, disposeArea); 
    }

    internal void RemoveDisposeArea(CarMaintenance type)
    {
        MaintenanceTypeToDisposeArea.Remove(type);
    }

    public int GetPlayerWealth()
    {
        return _localPlayer.GetPlayerInfo().Wealth;
    }

    public List<ItemBought> GetPlayerItems()
    {
        return _localPlayer.Items;
    }

    /// <summary>
    /// Same data as GetReputationPerDepartment, serialized by Serializer for sending elsewhere.
    /// </summary>
    public string GetPlayerQuestionsInfo()
    {
        List<ReputationForDepartment> questionsInfo = new List<ReputationForDepartment>();
        foreach (var pair in DepartmentToReputation)
        {
            ReputationForDepartment reputation = new ReputationForDepartment(pair.Key, pair.Value, DepartmentToQuestionsAnswered[pair.Key], DepartmentToQuestionsAnsweredCorrectly[pair.Key]);
            questionsInfo.Add(reputation);
        }
        return Serializer.SerializePlayerQuestionsData(questionsInfo);
    }

    internal void OnGetQuestionsInfoResponse(string playerName, string reputationsString)
    {
        _uiManagerInstance.ShowPlayerInfo(playerName, Serializer.DeserializePlayerQuestionsData(reputationsString));
    }

    public void AddDepartment(CarMaintenance type, Department department)
    {
        // The list accepts duplicates, while the dictionary keeps only the last department per
        // type.
        AllDepartments.Add(department);
        MaintenaceTypeToDepartment[type] = department;
    }

    public void RemoveDepartment(CarMaintenance type, Department department)
    {
        AllDepartments.Remove(department);
        MaintenaceTypeToDepartment.Remove(type);
    }

    /// <summary>
    /// totalCost comes from the caller and is not derived from the items here.
    /// </summary>
    internal void OnItemsBought(List<ItemBought> itemsBought, int totalCost)
    {
        for (int i = 0; i < itemsBought.Count; i++)
        {
            _localPlayer.OnItemBought(itemsBought[i]);
        }
        _localPlayer.ReduceWealthAndSaveData(totalCost);
        UIManager.Instance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
    }

    internal void OnWorkerHealthChanged()
    {
        _uiManagerInstance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
    }

    internal void OnEmptyMaterialsButtonClicked()
    {
        _uiManagerInstance.ShowMessageWithTwoButtons(LanguageManager.GetTextInCurrentLanguage("EmptyMaterialsTitle"), LanguageManager.GetTextInCurrentLanguage("EmptyMaterialsMessage"),
            LanguageManager.GetTextInCurrentLanguage("DisposeProperly"), LanguageManager.GetTextInCurrentLanguage("ThrowInSea"), OnCollectMaterialsProperlyClicked, OnThrowMaterialsAtSeaClicked, true);
    }

    internal void OnDepartmentUnlocked(CarMaintenance type)
    {
        // The cost is read before the type is added, so it uses the old count. With one department
        // unlocked this charges 500, and the list then grows to two.
        int cost = GetNextDepartmentUnlockCost();
        UnlockedDepartments.Add(type);
        _localPlayer.ReduceWealthAndSaveData(cost);
        UIManager.Instance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
        UnlockedDepartmentsManager.Instance.SetUnlockedBuildings(UnlockedDepartments);
    }

    internal void OnWorkerBought(int cost)
    {
        _localPlayer.ReduceWealthAndSaveData(cost);
        UIManager.Instance.SetUiInfo(_localPlayer.GetPlayerInfo(), true);
    }

    public void FreeWorkerPosition(int index)
    {
        // Throws if the index is -1 or out of range, so only indices returned by
        // GetFreeWorkerPositionIndex should be passed.
        RandomWorkerPositionAvailability[index] = true;
    }

    public void DisplayDepartmentQuestion(Worker worker, QuestionType questionType, MaintenanceStage stage, float progress)
    {
        DisplayQuestion(worker, questionType, stage, false, progress);
    }

    public void DisplayDisposeQuestion(Worker worker, QuestionType questionType, MaintenanceStage stage, float progress)
    {
        DisplayQuestion(worker, questionType, stage, true, progress);
    }

    private void DisplayQuestion(Worker worker, QuestionType questionType, MaintenanceStage stage, bool isDisposeQuestion, float progress)
    {
        // timeScale 0 freezes gameplay while the question is on screen, and OnAnswerClicked sets
        // it back to 1.
        Time.timeScale = 0;
        if (questionType == QuestionType.RandomEvent)
        {

        }
        else
        {
            QuestionSpec question = QuestionsManager.Instance.GetRandomStandardQuestion(worker.Section, stage);
            _uiManagerInstance.ShowSequencePanel(worker, stage, question, isDisposeQuestion, progress);
        }
    }

    /// <summary>
    /// Counters are keyed by worker.Section, which must already exist in both dictionaries. They
    /// are saved before the department or dispose area continues, so an answer is recorded even if
    /// the continuation throws.
    /// </summary>
    internal void OnAnswerClicked(Worker worker, MaintenanceStage stage, bool isCorrectAnswer, bool isDisposeQuestion)
    {
        Time.timeScale = 1;
        DepartmentToQuestionsAnswered[worker.Section]++;
        DepartmentToQuestionsAnsweredCorrectly[worker.Section] += (isCorrectAnswer ? 1 : 0);
        SaveData();

        _uiManagerInstance.HideSequencePanel();
        _uiManagerInstance.EnableInteractions();
        _uiManagerInstance.ShowAnswerMessage(isCorrectAnswer);
        if (!isDisposeQuestion)
        {
            MaintenaceTypeToDepartment[worker.Section].ContinueMaintenance(worker.Section, isCorrectAnswer);
        }
        else
        {
            DisposeAreaALL.ContinueDispose(worker, isCorrectAnswer);
        }
        _uiManagerInstance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
    }

    internal void OnDisposeCompleted(Worker worker)
    {
        TaskCompletedInfo taskCompletedInfo;
        // Strictly greater than 0.4, so exactly 40% correct counts as a failure.
        if (worker.CorrectAnswersPercentage() > 0.4)
        {
            Debug.LogWarning("Task success : " + worker.CorrectAnswersPercentage());
            int prevTotalReputation = GetTotalReputation();
            // With 0.8 correct and a reputation bonus of 1, 50 × 0.8 = 40 reputation is requested.
            // The cast truncates, so 0.45 gives 22 rather than 22.5.
            bool reachedMaxReputation = IncreaseReputationForDepartment(worker.Section, (int)(ReputationGainForPerfectTask * worker.CorrectAnswersPercentage() * worker.GetReputationBonus()));
            int reward = (int)(CompleteTaskWealthIncrease * worker.CorrectAnswersPercentage() * worker.WealthBonus());
            _localPlayer.IncreaseWealthAndSaveData(reward);
            _localPlayer.SetReputationAndSaveData(GetTotalReputation());
            worker.GainExpertiseAndSaveData(ExpertiseGainOnTaskCompletedSuccesfully);
            // The reputation change is measured on the total, so it can be smaller than requested
            // when the department hits the cap.
            taskCompletedInfo = new TaskCompletedInfo(reward, GetTotalReputation() - prevTotalReputation, worker.TaskProgress.WasteProduced, worker.TaskProgress.QuestionsAnswered, worker.TaskProgress.QuestionsAnsweredCorrectly, reachedMaxReputation);
        }
        else
        {
            Debug.LogWarning("Task failed : " + worker.CorrectAnswersPercentage());
            int prevTotalReputation = GetTotalReputation();
            // Both losses are base × integer bonus. For example, a bonus of 2 costs 200 wealth.
            int wealthLost = CompleteTasWealthDecrease * worker.WealthDecreaseBonus();
            int reputationLost = ReputationLoseOnTaskFail * worker.ReputationDecreaseBonus();
            ReduceReputationForDepartment(worker.Section, reputationLost);
            _localPlayer.ReduceWealthAndSaveData(wealthLost);
            _localPlayer.SetReputationAndSaveData(GetTotalReputation());
            worker.GainExpertiseAndSaveData(0);
            // Wealth is reported as a negative reward. The reputation change can be less than
            // requested because each department is floored at 0.
            taskCompletedInfo = new TaskCompletedInfo(-wealthLost, GetTotalReputation() - prevTotalReputation, worker.TaskProgress.WasteProduced, worker.TaskProgress.QuestionsAnswered, worker.TaskProgress.QuestionsAnsweredCorrectly, false);
        }
        _uiManagerInstance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
        UIManager.Instance.ShowTaskCompletedPanel(taskCompletedInfo);
        UIManager.Instance.UpdateReputations(GetTotalReputation());
    }

    /// <summary>
    /// Sums every department and has no cap of its own. An empty dictionary gives 0.
    /// </summary>
    public int GetTotalReputation()
    {
        int totalReputation = 0;
        foreach (int reputation in DepartmentToReputation.Values)
        {
            totalReputation += reputation;
        }
        return totalReputation;
    }

    /// <summary>
    /// The department must already be a key, because the indexer throws on a missing key.
    /// Reputation is capped at MaxReputationPerDepartment, and reaching the cap on this call returns true.
    /// </summary>
    private bool IncreaseReputationForDepartment(CarMaintenance department, int amount)
    {
        int previousReputation = DepartmentToReputation[department];
        DepartmentToReputation[department] += amount;
        if (DepartmentToReputation[department] >= MaxReputationPerDepartment)
        {
            DepartmentToReputation[department] = MaxReputationPerDepartment;
            // Going from 180 with +30 clamps to 200 and returns true. Going from 200 with +10
            // clamps again and returns false.
            return previousReputation < MaxReputationPerDepartment;
        }
        return false;
    }

    /// <summary>
    /// Each entry's share is amount × entries ÷ Capacity, rounded. With amount 10, 5 entries and
    /// Capacity 10 each entry adds 5. A department listed in several entries gains once per entry,
    /// and an empty list changes nothing.
    /// </summary>
    private void IncreaseReputationForDepartments(List<DisposedMaterialSpec> disposedMaterials, int amount)
    {
        int amountPerMaterial = Mathf.RoundToInt((float)amount * disposedMaterials.Count / DisposeAreaALL.Capacity);
        foreach (DisposedMaterialSpec materialSpec in disposedMaterials)
        {
            DepartmentToReputation[materialSpec.Material] += amountPerMaterial;
            if (DepartmentToReputation[materialSpec.Material] > MaxReputationPerDepartment)
            {
                DepartmentToReputation[materialSpec.Material] = MaxReputationPerDepartment;
            }
        }
    }

    /// <summary>
    /// Floors at 0, so a department at 5 losing 10 ends at 0.
    /// </summary>
    private void ReduceReputationForDepartment(CarMaintenance department, int amount)
    {
        DepartmentToReputation[department] -= amount;
        if (DepartmentToReputation[department] < 0)
        {
            DepartmentToReputation[department] = 0;
        }
    }

    /// <summary>
    /// Mirrors IncreaseReputationForDepartments with the same share per entry, flooring each
    /// department at 0.
    /// </summary>
    private void ReduceReputationForDepartments(List<DisposedMaterialSpec> disposedMaterials, int amount)
    {
        int amountPerMaterial = Mathf.RoundToInt((float)amount * disposedMaterials.Count / DisposeAreaALL.Capacity);
        foreach (DisposedMaterialSpec materialSpec in disposedMaterials)
        {
            DepartmentToReputation[materialSpec.Material] -= amountPerMaterial;
            if (DepartmentToReputation[materialSpec.Material] < 0)
            {
                DepartmentToReputation[materialSpec.Material] = 0;
            }
        }
    }

    /// <summary>
    /// Charges wealth and damages the worker whose disposal filled the area.
    /// </summary>
    internal void OnDisposeAreaFull(Worker worker)
    {
        _uiManagerInstance.ShowDisposeAreaFull();
        _localPlayer.ReduceWealthAndSaveData(DisposeAreaFullWealthDecrease);
        StaffManager.Instance.DecreaseWorkerHealth(worker);
    }

    /// <summary>
    /// Only checks funds and deducts nothing. When the player is short, a warning naming the
    /// required amount is shown and false is returned.
    /// </summary>
    internal bool PlayerWantsToDisposeProperly()
    {
        if (_localPlayer.Wealth >= OnCollectMaterialsProperlyWealthReduceAmount)
        {
            return true;
        }
        else
        {
            _uiManagerInstance.ShowSmallMessageAndHideAfterTime(LanguageManager.GetTextInCurrentLanguage("Warning"),
                LanguageManager.GetTextInCurrentLanguage("NotEnoughCoinsToDisposeProperly1") + " " + OnCollectMaterialsProperlyWealthReduceAmount + " " + LanguageManager.GetTextInCurrentLanguage("NotEnoughCoinsToDisposeProperly2"), 6);
        }
        return false;
    }

    /// <summary>
    /// Deducts the fee without checking funds, since PlayerWantsToDisposeProperly is the check.
    /// Materials are cleared first so the reputation share uses what was actually removed.
    /// </summary>
    internal void OnCollectMaterialsProperlyClicked()
    {
        List<DisposedMaterialSpec> materials = DisposeAreaALL.ClearDisposedMaterials();
        _localPlayer.ReduceWealthAndSaveData(OnCollectMaterialsProperlyWealthReduceAmount);
        IncreaseReputationForDepartments(materials, OnCollectMaterialsProperlyReputationIncreaseAmount);
        _localPlayer.SetReputationAndSaveData(GetTotalReputation());
        SaveData();
        UIManager.Instance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
        UIManager.Instance.UpdateReputations(GetTotalReputation());
    }

    [ContextMenu("Dispose at sea")]
    internal void OnThrowMaterialsAtSeaClicked()
    {
        List<DisposedMaterialSpec> materials = DisposeAreaALL.ClearDisposedMaterials();
        StaffManager.Instance.DecreaseAllWorkersHealth();
        ReduceReputationForDepartments(materials, OnThrowMaterialsAtSeaReputationReductionAmount);
        _localPlayer.SetReputationAndSaveData(GetTotalReputation());
        SaveData();
        UIManager.Instance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
        UIManager.Instance.UpdateReputations(GetTotalReputation());
    }

    internal void OnGasFilled()
    {
        _localPlayer.IncreaseWealthAndSaveData(FillGasReward);
        _uiManagerInstance.UpdateUiInfo(_localPlayer.GetPlayerInfo());
    }

    /// <summary>
    /// Takes 10 off the department the car was waiting for, floored at 0.
    /// </summary>
    internal void OnCarLeft(CarMaintenance serviceType)
    {
        ReduceReputationForDepartment(serviceType, ReputationLoseOnCarLeave);
        _localPlayer.SetReputationAndSaveData(GetTotalReputation());
        SaveData();
        _uiManagerInstance.UpdateReputations(GetTotalReputation());
    }

    /// <summary>
    /// Builds one entry per key of DepartmentToReputation, combined with the matching question
    /// counters.
    /// </summary>
    internal List<ReputationForDepartment> GetReputationPerDepartment()
    {
        List<ReputationForDepartment> reputations = new List<ReputationForDepartment>();
        foreach (var pair in DepartmentToReputation)
        {
            ReputationForDepartment reputation = new ReputationForDepartment(pair.Key, pair.Value, DepartmentToQuestionsAnswered[pair.Key], DepartmentToQuestionsAnsweredCorrectly[pair.Key]);
            reputations.Add(reputation);
        }
        return reputations;
    }

    /// <summary>
    /// Uses Dictionary.Add, so calling it again with a type already present throws. The
    /// dictionaries must be empty or cleared first.
    /// </summary>
    internal void SetReputations(List<ReputationForDepartment> reputations)
    {
        foreach (ReputationForDepartment reputation in reputations)
        {
            DepartmentToReputation.Add(reputation.Type, reputation.Reputation);
            DepartmentToQuestionsAnswered.Add(reputation.Type, reputation.QuestionsAnswered);
            DepartmentToQuestionsAnsweredCorrectly.Add(reputation.Type, reputation.QuestionsAnsweredCorrectly);
        }
    }

    /// <summary>
    /// The first matching entry wins, and null is returned when none matches.
    /// </summary>
    internal Sprite GetIconForBonus(ItemBonus itemBonus)
    {
        foreach (BonusToIcon bonusToIcon in GameManager.Instance.BonusToIcon)
        {
            if (bonusToIcon.Bonus == itemBonus)
            {
                return bonusToIcon.Icon;
            }
        }
        return null;
    }

    /// <summary>
    /// Logs an error and returns null when no shop item has the id.
    /// </summary>
    internal ItemSpec GetItemSpecFromId(int itemSpecId)
    {
        for (int i = 0; i < ItemsForShop.Count; i++)
        {
            if (ItemsForShop[i].Id == itemSpecId)
            {
                return ItemsForShop[i];
            }
        }
        Debug.LogError("Could not find item spec with id = " + itemSpecId);
        return null;
    }

    /// <summary>
    /// Consumes every selected item first and saves once at the end.
    /// </summary>
    internal void OnItemsUsed(List<ItemSpec> itemsSelected)
    {
        foreach (ItemSpec item in itemsSelected)
        {
            _localPlayer.ConsumeItem(item);
        }
        SaveData();
    }

    /// <summary>
    /// Base cost × current unlock count. One unlocked department means the next costs 500.
    /// </summary>
    internal int GetNextDepartmentUnlockCost()
    {
        return UnlockBaseDepartmentCost * UnlockedDepartments.Count;
    }

    /// <summary>
    /// Rewards the player and starts the next leak timer, keeping the leak chain going.
    /// </summary>
    internal void OnLeakCleared()
    {
        _localPlayer.IncreaseWealthAndSaveData(LeakClearedWealthIncrease);
        _uiManagerInstance.UpdateUiInfo(_localPlayer.GetPlayerInfo());

        Invoke("CreateLeak", UnityEngine.Random.Range(MinimumLeakInterval, MaximumLeakInterval));
    }

    /// <summary>
    /// Restarts the leak timer without a reward.
    /// </summary>
    internal void OnLeakDisappeared()
    {
        Invoke("CreateLeak", UnityEngine.Random.Range(MinimumLeakInterval, MaximumLeakInterval));
    }

    internal void OnEmptyQuestionsInfoReceived()
    {
        _uiManagerInstance.ShowSmallMessageAndHideAfterTime(LanguageManager.GetTextInCurrentLanguage("Error"), LanguageManager.GetTextInCurrentLanguage("UserNotFound"), 4);
    }

    /// <summary>
    /// Flips the setting, persists it as 1 or 0, applies it to the listener and returns the new
    /// state for the button to show.
    /// </summary>
    internal bool OnSoundButtonClicked()
    {
        SoundIsOn = !SoundIsOn;
        PlayerPrefs.SetInt("Sound", SoundIsOn ? 1 : 0);
        PlayerPrefs.Save();
        AudioListener.pause = !SoundIsOn;
        return SoundIsOn;
    }

}
