/*
 * A singleton that moves the game through its states: StartMenu, then GoReady, Ready, PlayGame and
 * GameOver. It drives the HUD, camera, crocodile, platform manager and every IGenerator found on
 * the rocks. Awake sets the encryption keys and then loads scores, fish total and bird ownership.
 * Start collects the generators, builds the selected bird, opens the menu and delivers any fish
 * queued before the instance existed. During play EatFish updates the score live, and GameOver
 * persists the fish total and records.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;

public class GameManager : Singleton<GameManager> {
    /// <summary>
    /// When set, LoadData wipes every PlayerPrefs entry before reading, so all values fall back to
    /// their defaults: bird 0, zero scores, zero fish.
    /// </summary>
    public bool ClearAllPrefs; 
    public float WaterYPosition;
    public Animator SplashWater;
    public Crocodile MyCrocodile;
    public CameraMovement MyCameraMovement;
    public PlatformManager MyPlatformManager;
    public Transform[] Rocks;
    public BirdInfo[] Birds;
    public string BundleVersion;

    private Bird _currentBirdModel;
    private IGenerator[] _generators;
    private int _currentScore;
    private int _highScore;
    private int _highScoreCurrentBird;
    private int _allFishCount;
    private float _timePlayed;
    private int _currentBirdIndex;
    private bool _newRecord;
    private bool _newBirdRecord;
    /// <summary>
    /// Update starts play only from Ready; ReadyGame and ReadyAgain hold GoReady while the bird's
    /// intro coroutine runs.
    /// </summary>
    private GameStatus _status;

    private const string PrefsHighScore = "HighScore";
    private const string PrefsCurrentBirdIndex = "CurrentBirdIndex";
    private const string PrefsAllFishCount = "AllFlashCount";
    /// <summary>
    /// This key and the next are prefixes with the bird index appended, e.g. bird 2 reads
    /// "HighScoreBird_2".
    /// </summary>
    private const string PrefsHighScoreBird = "HighScoreBird_";
    private const string PrefsSoldStatusBird = "SoldStatusBird_";
    private const string PrefsLastDayPlayed = "LastDayPlayed";
    private const string PrefsFreeAllBirds = "FreeAllBirds";
    private const string PrefsRemoveAdadAds = "RemoveAdadAds";

    #region singleton protected constructor

    protected GameManager() { }

    #endregion

    #region properties

    public int CurrentBirdIndex {
        get => _currentBirdIndex;
    }

    public int CurrentScore {
        get => _currentScore;
    }

    public int HighScore {
        get => _highScore;
    }

    public float TimePlayed {
        get => _timePlayed;
    }

    public int AllFishCount {
        get => _allFishCount;
    }

    public BirdInfo CurrentBirdInfo {
        // Uses the index loaded from prefs or set by SelectNewBird.
        get => Birds[_currentBirdIndex];
    }

    public int HighScoreCurrentBird {
        get => _highScoreCurrentBird;
    }

    public GameStatus Status {
        set => _status = value;
        get => _status;
    }

    public Bird CurrentBirdModel {
        get => _currentBirdModel;
    }

    public float TopScreenHeigth {
        get;
        set;
    }

    #endregion

    #region overrides

    /// <summary>
    /// The static IsAvailable flag tells AddFishWhenPossible whether INSTANCE can take fish now;
    /// OnDestroy clears it again.
    /// </summary>
    private void OnEnable() {
        IsAvailable = true;
    }

    private void OnDestroy() {
        IsAvailable = false;
    }

    private void Awake() {
       

        // The keys must be in place before LoadData reads anything through EncryptedPlayerPrefs.
        InitializeEncryptedPrefs();

        LoadData();
    }

    
    private void Start() {
        // Takes every component on each rock that implements IGenerator, so one rock can
        // contribute several generators; the array must exist before StartMenu loops over it.
        _generators = Rocks
           .SelectMany(t => t.GetComponents(typeof(Component)))
           .OfType<IGenerator>().ToArray();

       
        // Must run before StartMenu, which deactivates _currentBirdModel.
        InstantiateBird();

        StartMenu();

        _GiveFish();
    }

    /// <summary>
    /// Delivers fish queued by AddFishWhenPossible. If the HUD isn't up yet, it retries each second
    /// through Invoke by method name, so the string must match the method. The counter is zeroed
    /// only after delivery.
    /// </summary>
    private void _GiveFish() {
        if (fishNeedToBeAdded > 0) {
            if (HudManager.Instance != null) {
                AddFish(fishNeedToBeAdded);
                fishNeedToBeAdded = 0;
            }
            else {
                Invoke("_GiveFish", 1);
            }
        }
      
    }

    private void Update() {
        // A click or tap is acted on here only while Ready; in every other state it is ignored.
        if (_status == GameStatus.Ready && Input.GetMouseButtonDown(0)) {
            PlayGame();
        }
    }
    #endregion


    #region game methods

    private void StartMenu() {
        _status = GameStatus.StartMenu;
        _currentBirdModel.gameObject.SetActive(false);
        HudManager.Instance.ArrangeStartMenuLayout();
        MyCameraMovement.IsGameStarted = false;
        foreach (IGenerator generator in _generators) {
            // Passing false lays out the first rock without moving it.
            generator.GenerateInitial(false);
        }
    }

    /// <summary>
    /// Returns to the menu, stopping generators and removing fishes; unlike StartMenu it lays out
    /// no new rock.
    /// </summary>
    public void RestartGame() {
        _status = GameStatus.StartMenu;
        _currentBirdModel.gameObject.SetActive(false);
        MyCrocodile.Reset();
        HudManager.Instance.ArrangeStartMenuLayout();
        HideBirdIndicator();
        MyCameraMovement.IsGameStarted = false;
        foreach (IGenerator generator in _generators) {
            generator.StopGenerate();
        }
        MyPlatformManager.DeleteLiveFishes();
    }

    public void ReadyGameWrapper() {
        StartCoroutine(ReadyGame());
    }

    public void ReadyAgainWrapper() {
        StartCoroutine(ReadyAgain());
    }

    /// <summary>
    /// Ready is set only after the bird intro finishes, so a tap during the intro can't start play;
    /// generators also start only then.
    /// </summary>
    IEnumerator ReadyGame() {
        _status = GameStatus.GoReady;
        HudManager.Instance.ArrangeReadyGameLayout();
        yield return StartCoroutine(_currentBirdModel.AliveAutoBird());
        _status = GameStatus.Ready;
        MyCameraMovement.IsGameStarted = false;
        foreach (IGenerator generator in _generators) {
            generator.StartGenerate();
        }
    }

    /// <summary>
    /// Unlike ReadyGame, it first makes generators clear their objects and lay out one still rock,
    /// and only after the intro resets the crocodile and hides the indicator.
    /// </summary>
    public IEnumerator ReadyAgain() {
        _status = GameStatus.GoReady;
        HudManager.Instance.ArrangeReadyGameLayout();
        foreach (IGenerator generator in _generators) {
            generator.RestartGenerate();
        }
        MyCameraMovement.IsGameStarted = false;
        yield return StartCoroutine(_currentBirdModel.AliveAutoBird());
        _status = GameStatus.Ready;
        MyCrocodile.Reset();
        HideBirdIndicator();
        foreach (IGenerator generator in _generators) {
            generator.StartGenerate();
        }
    }

    private void PlayGame() {
        // Score and record flags are reset before the state changes, so EatFish starts from zero.
        InitializeValue();
        _status = GameStatus.PlayGame;
        MyPlatformManager.StartFishGenerate();
        _currentBirdModel.ManualBird();
        // This holds the start timestamp until GameOver turns it into a duration.
        _timePlayed = Time.realtimeSinceStartup;
        HudManager.Instance.ArrangePlayGameLayout();
        MyCameraMovement.IsGameStarted = true;
    }

    public void GameOver() {
        _status = GameStatus.GameOver;
        MyCameraMovement.IsGameStarted = false;

        // The run's score is added to the fish total before the records are saved, and everything
        // is flushed at once by PlayerPrefs.Save.
        SaveNewFishAdded(_currentScore);

        if (_newRecord) {
            SaveNewBestScore();
        }

        if (_newBirdRecord) {
            SaveNewBestScoreCurrentBird();
        }

        PlayerPrefs.Save();

        // E.g. a start at 12.0 s and game over at 47.5 s gives 35.5.
        _timePlayed = Time.realtimeSinceStartup - _timePlayed;

        MyCrocodile.IsAttacked = false;

        // Passes the totals before and after this run, e.g. 100 earlier fish plus a score of 15
        // gives 100 and 115.
        HudManager.Instance.ArrangeGameOverLayout(_allFishCount - _currentScore, _allFishCount);

        foreach (IGenerator generator in _generators) {
            generator.StopGenerate();
        }
    }

    public void EatFish(Fish fish) {
        _currentScore += fish.Score;

        HudManager.Instance.SetScoreText(_currentScore);

        // Only fish worth more than one point get the bonus popup.
        if (fish.Score > 1) {
            HudManager.Instance.ShowAddedFishScore(fish.Score, fish.MyColor);
        }

        // Beating the overall record implies beating the bird record, so the bird notice is
        // skipped then; the bird record is flagged without it and saved at game over.
        if (_currentScore > _highScore) {
            // Worked case: high score 20, bird record 12, score going 11, 13, 21 shows the bird
            // notice at 13 and the overall notice at 21, each once per run, while _highScore
            // follows the score live.
            if (!_newRecord) {
                string message = "ﺪﯿﺘﺴﮑﺷ ﺍﺭ ﻥﺎﮔﺪﻧﺮﭘ ﻪﻤﻫ ﺩﺭﻮﮐﺭ ﺎﻤﺷ ﮏﯾﺮﺒﺗ";
                StartCoroutine(HudManager.Instance.ShowNotification(message));
                _newRecord = true;
            }
            _newBirdRecord = true;
            _highScore = _currentScore;
            HudManager.Instance.SetHighScoreText(_highScore);
        }
        else {
            if (_currentScore > _highScoreCurrentBird && !_newBirdRecord) {
                _newBirdRecord = true;
                string message = "ﺪﯿﺘﺴﮑﺷ ﺍﺭ " + CurrentBirdInfo.Name + " ﺩﺭﻮﮐﺭ ﺎﻤﺷ ﮏﯾﺮﺒﺗ ";
                StartCoroutine(HudManager.Instance.ShowNotification(message));
            }
        }
    }

    private void InitializeValue() {
        _newRecord = false;
        _newBirdRecord = false;
        _currentScore = 0;
    }

    // overriding setting in EncryptedPlayerPrefs
    private void InitializeEncryptedPrefs() {
        EncryptedPlayerPrefs.keys = new[] {
            "KEY_PLACEHOLDER_0",
            "KEY_PLACEHOLDER_1",
            "KEY_PLACEHOLDER_2",
            "KEY_PLACEHOLDER_3",
            "KEY_PLACEHOLDER_4",
            "KEY_PLACEHOLDER_5"
        };
    }

    //load datas from pref and initialize
    private void LoadData() {
        // Delete all PlayerPrefs :
        if (ClearAllPrefs) {
            PlayerPrefs.DeleteAll();
        }

        // Every value defaults to 0 when its key is missing.
        _currentBirdIndex = EncryptedPlayerPrefs.GetInt(PrefsCurrentBirdIndex, 0);
        _highScore = EncryptedPlayerPrefs.GetInt(PrefsHighScore, 0);
        _allFishCount = EncryptedPlayerPrefs.GetInt(PrefsAllFishCount, 0);

        _highScoreCurrentBird = EncryptedPlayerPrefs.GetInt(PrefsHighScoreBird + _currentBirdIndex, 0);

        for (int i = 0; i < Birds.Length; i++) {
            // Birds already marked sold keep that; bird 0 always counts as owned whatever prefs
            // say, and every bird gets its saved record and its array index.
            if (!Birds[i].IsSold) {
                Birds[i].IsSold = EncryptedPlayerPrefs.GetInt(PrefsSoldStatusBird + i, 0) == 1 || i == 0;
            }
            Birds[i].Record = EncryptedPlayerPrefs.GetInt(PrefsHighScoreBird + i, 0);
            Birds[i].Index = i;
        }
    }

    public int GetBirdsCountCouldBuy() {
        // Counts birds not yet owned whose price the current fish total covers.
        return Birds.Count(bird => !bird.IsSold && bird.Price <= _allFishCount);
    }

    /// <summary>
    /// Stores the choice, loads that bird's own record and rebuilds the model; nothing is flushed
    /// to disk here.
    /// </summary>
    public void SelectNewBird(int index) {
        EncryptedPlayerPrefs.SetInt(PrefsCurrentBirdIndex, index);
        _currentBirdIndex = index;
        _highScoreCurrentBird = EncryptedPlayerPrefs.GetInt(PrefsHighScoreBird + _currentBirdIndex, 0);
        InstantiateBird();
    }

    public void BuyNewBird(int index) {
        Birds[index].IsSold = true;

        EncryptedPlayerPrefs.SetInt(PrefsSoldStatusBird + index, 1);
        // E.g. 150 fish and a price of 100 leaves 50, and the HUD counts down from 150 to 50.
        _allFishCount -= Birds[index].Price;
        EncryptedPlayerPrefs.SetInt(PrefsAllFishCount, _allFishCount);

        StartCoroutine(HudManager.Instance.CountTo(_allFishCount + Birds[index].Price, _allFishCount));
    }

    public int GetHighScoreBird(int index) {
        return Birds[index].Record;
    }

    public void FreeAllBirds() {
        // The flag makes this a one-time grant: later calls do nothing.
        if (EncryptedPlayerPrefs.GetInt(PrefsFreeAllBirds, 0) == 0) {
            EncryptedPlayerPrefs.SetInt(PrefsFreeAllBirds, 1);
            for (int i = 0; i < Birds.Length; i++) {
                Birds[i].IsSold = true;
                EncryptedPlayerPrefs.SetInt(PrefsSoldStatusBird + i, 1);
            }
            PlayerPrefs.Save();
        }
    }

    #endregion

    #region fish methods
    private static bool IsAvailable = false;
    private static int fishNeedToBeAdded = 0;
    /// <summary>
    /// If the singleton isn't enabled, fish pile up in the static counter and _GiveFish hands them
    /// over in Start, e.g. calls of 10 and 5 arrive as 15 at once.
    /// </summary>
    public static void AddFishWhenPossible(int _fish){
        if (IsAvailable) {
            GameManager.INSTANCE.AddFish(_fish);
        } else {
            fishNeedToBeAdded += _fish;
        }
    }

    public void AddFish(int newFish) {
        SaveNewFishAdded(newFish);

        // The HUD animates from the old total to the new one.
        HudManager.Instance.WrapperAddFishCount(_allFishCount - newFish, _allFishCount);
    }

    private void SaveNewFishAdded(int newFish) {
        // Zero or negative amounts change nothing.
        if (newFish > 0) {
            _allFishCount += newFish;
            EncryptedPlayerPrefs.SetInt(PrefsAllFishCount, _allFishCount);
        }
    }

    #endregion

    #region save data

    void SaveNewBestScore() {
        _highScore = _currentScore;
        EncryptedPlayerPrefs.SetInt(PrefsHighScore, _highScore);
    }

    void SaveNewBestScoreCurrentBird() {
        _highScoreCurrentBird = _currentScore;
        EncryptedPlayerPrefs.SetInt(PrefsHighScoreBird + _currentBirdIndex, _highScoreCurrentBird);
        Birds[_currentBirdIndex].Record = _highScoreCurrentBird;
    }
    #endregion

    #region bird funcs
    /// <summary>
    /// Destroys the previous clone, then clones the selected bird's Bird component; the clone stays
    /// inactive until its intro, while the camera and HUD icon switch to it at once.
    /// </summary>
    void InstantiateBird() {
        if (_currentBirdModel != null) {
            Destroy(_currentBirdModel.gameObject);
        }

        var bird = Birds[_currentBirdIndex].GetComponent<Bird>();

        // instantiate selected bird
        _currentBirdModel = Instantiate(bird);
        _currentBirdModel.gameObject.SetActive(false);
        MyCameraMovement.Bird = _currentBirdModel.transform;
        HudManager.Instance.ChangeBirdIndicatorImage(Birds[_currentBirdIndex].HeadSprite);
    }

    public void ShowSplashWater(float xBirdPosition) {
        SplashWater.transform.position =
            new Vector2(xBirdPosition, SplashWater.transform.position.y);
        SplashWater.SetTrigger("play");
    }

    public void ShowBirdIndicatorIcon() {
        HudManager.Instance.ShowBirdIndicator();
    }

    public void HideBirdIndicator() {
        HudManager.Instance.HideBirdIndicator();
    }
    #endregion

    #region rewards method
    public void CheckDailyRewards() {
        string lastDayPlayed = EncryptedPlayerPrefs.GetString(PrefsLastDayPlayed);
        // The current Unix time is stored on every call before comparing, so each check is
        // measured from the previous call; the first call ever shows nothing.
        EncryptedPlayerPrefs.SetString(PrefsLastDayPlayed, DateTimeUtil.GetCurrentUnixTimestampSeconds().ToString());
        if (!string.IsNullOrEmpty(lastDayPlayed)) {
            long lastDayTime = Convert.ToInt64(lastDayPlayed);
            if (DateTimeUtil.IsPassOneDayFromDate(lastDayTime)) {
                HudManager.Instance.ShowDailyRewardMessage();
            }
        }
        PlayerPrefs.Save();
    }

    public void AddFishRewards(string rewardName, int rewardsFish) {
        // The reward name itself is the pref key, set to 1 so each reward is granted only once.
        if (!IsCatchedBeforeRewards(rewardName)) {
            EncryptedPlayerPrefs.SetInt(rewardName, 1);
            AddFish(rewardsFish);
            PlayerPrefs.Save();
        }
    }

    public bool IsCatchedBeforeRewards(string rewardName) {
        return EncryptedPlayerPrefs.GetInt(rewardName, 0) == 1;
    }

    public bool HasTapsellVideo() {
        return TapsellHelper.Instance.IsAdAvailable;
    }

    public void RemoveAdadAds() {
        // A missing key reads as -1 and means ads are on; writing 0 turns them off for good, as
        // IsEnableAdad then returns false.
        if(EncryptedPlayerPrefs.GetInt(PrefsRemoveAdadAds, -1) == -1) {
            EncryptedPlayerPrefs.SetInt(PrefsRemoveAdadAds, 0);
        }
    }

    public bool IsEnableAdad() {
        return EncryptedPlayerPrefs.GetInt(PrefsRemoveAdadAds, -1) == -1;
    }
    #endregion
}
