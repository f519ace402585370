/*
 * Drives the game's HUD. GameManager calls the Arrange methods to swap panels for the start menu,
 * ready, play and game-over phases, and the button handlers here write GameManager.Status and
 * Time.timeScale back to pause, resume or restart. At game over, a chain of coroutines polls
 * AnimUtil until the fish-count animations end, then counts the displayed total up to the new
 * value; _addedScore and _targetScore carry the numbers between the steps. Each frame, Update
 * rescales the bird indicator while it is shown and maps Escape to the quit message or to pausing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HudManager : MonoBehaviour {
	// Add Score Related
	public float AddScoreDuration = 0.5f;


	// Singleton Pattern
	private static HudManager _instance;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before this HUD awakes and after it is
	/// destroyed.
	/// </summary>
	public static HudManager Instance { get { return _instance; } }

	// Cached References
	public RectTransform BirdIndicator;
	public RectTransform CanvasRect;

	// UI Text References
	public Text ScoreHudText;
	public Text HighScoreText;
	public Text AllFishCountText;
	public Text NewFishCountText;
	public Text NotificationText;
	public Text TutorialText;

	// Notification Animator and TimeWaited
	public Animator NotificationAnimator;
	/// <summary>
	/// Seconds the notification stays on, measured by WaitForSeconds in scaled time.
	/// </summary>
	public float NotificationTime;

	public Animator AllFishCountAnimator;
	public Animator NewFishCountAnimator;

	// Panel References
	public GameObject StartGamePanel;
	public GameObject PauseMenuPanel;
	public GameObject ScorePanel;
	public GameObject HighScorePanel;
	public GameObject PauseButton;

	public GameObject ReadyTextObject;

	public GameOverPanel MyGameOverPanel;
	public QuitMessage MyQuitMessage;
	public DailyRewardMessage MyDailyRewardMessage;
	public AddedScoreGenerator MyAddedScoreGenerator;
	public FishStore MyFishStore;


	// BirdIndicator Related
	private bool _showBirdIndicator;
	/// <summary>
	/// The indicator is at full scale while the bird is at or just above the top screen edge, and
	/// shrinks to half scale at two screen heights up.
	/// </summary>
	private float maxScaleBirdIndicator = 1;
	private float minScaleBirdIndicator = 0.5f;

	private GameManager _gameManager;


	// Score Added
	private int _addedScore;
	
	// Target Score
	private int _targetScore;

	// *********************************************************************************************

	void Awake() {
		_instance = this;
		// GameManager.INSTANCE is read only once, so it must already be set when this Awake runs;
		// later calls use this cached reference.
		_gameManager = GameManager.INSTANCE;
	}
	void OnDestroy() {
		_instance = null;
	}

	// *********************************************************************************************

	void Update() {
		if (_showBirdIndicator) {
			FollowBirdIndicator();
		}

		// Escape pressed
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape does nothing in statuses other than these four.
			if (_gameManager.Status == GameStatus.Tutorial || _gameManager.Status == GameStatus.PauseGame || _gameManager.Status == GameStatus.GameOver) {
				MyQuitMessage.ShowMessage();
			}
			else if (_gameManager.Status == GameStatus.PlayGame) {
				PauseButtonClicked();
			}
		}
	}

	// *********************************************************************************************

	public void SetHighScoreText(int hs) {
		HighScoreText.text = hs.ToString();
	}
	void SetAllFishCountText(int hs) {
		AllFishCountText.text = MathUtil.ConvertNumberToMoney(hs);
	}
	public void SetScoreText(int s) {
		ScoreHudText.text = s.ToString();
	}

	// *********************************************************************************************


	// Called from GameManager
	public void ArrangeStartMenuLayout() {
		PauseButton.SetActive(false);

		SetAllFishCountText(_gameManager.AllFishCount);
		AllFishCountText.gameObject.SetActive(true);

		// Clearing "up" plays the fish-count panel's return animation; ArrangeReadyGameLayout sets
		// it to move the panel away during play.
		AllFishCountAnimator.SetBool("up", false);
		ScorePanel.SetActive(false);

		HighScoreText.text = _gameManager.HighScore.ToString();
		HighScoreText.gameObject.SetActive(true);

		NewFishCountAnimator.gameObject.SetActive(false);

		PauseMenuPanel.SetActive(false);

		StartGamePanel.SetActive(true);
	}

	// Called from GameManager
	public void ArrangeReadyGameLayout() {
		// Stops any game-over count-up still running on this component, so its text updates and
		// animator triggers cannot carry over into the new round.
		StopAllCoroutines();
		NewFishCountAnimator.gameObject.SetActive(false);
		
		AllFishCountAnimator.SetBool("up", true);		

		ScorePanel.SetActive(true);
		HighScorePanel.SetActive(true);

		HideTutorial();

		ReadyTextObject.SetActive(true);

		PauseMenuPanel.SetActive(false);

		ScoreHudText.text = "0";

		PauseButton.SetActive(false);

		StartGamePanel.SetActive(false);
		MyGameOverPanel.gameObject.SetActive(false);

		// The ready phase always shows the Jump hint; ArrangePlayGameLayout hides it again.
		ShowTutorial(TutorialType.Jump);
	}

	// Called from GameManager
	public void ArrangePlayGameLayout() {
		PauseButton.SetActive(true);
		HideTutorial();
		ReadyTextObject.SetActive(false);
	}

	// Called from GameManager
	public void ArrangeGameOverLayout(int currentScore, int target) {
		ScorePanel.SetActive(false);
		PauseButton.SetActive(false);
		MyGameOverPanel.ShowInfo();		

		// The coroutine runs on this component, so ArrangeReadyGameLayout's StopAllCoroutines can
		// cancel it.
		StartCoroutine(AddFishCount(currentScore, target));
	}

	public void WrapperAddFishCount(int currentScore, int target) {
		StartCoroutine(AddFishCount(currentScore, target));
	}

	IEnumerator AddFishCount(int currentScore, int target) {
		// A negative old total is shown as zero, and the gain is computed from zero.
		if (currentScore < 0) {
			currentScore = 0;
		}

		// Example: current 120, target 150 gives _addedScore 30, and the count-up later runs from
		// 120 to 150.
		_addedScore = target - currentScore;
		_targetScore = target;

		SetAllFishCountText(currentScore);
		AllFishCountAnimator.SetBool("up", false);

		// منتظر پایان انیمشن پایین اومدن بخش تعداد ماهی ها
		while (AnimUtil.AllFishAnimStatus != AnimUtil.AnimationState.Ended) {
			yield return new WaitForSeconds(0.1f);
		}

		// Yielding on the nested coroutine makes AddFishCount finish only after the whole display
		// and count-up sequence.
		yield return StartCoroutine(PlayAfterDownAnim());
	}

	IEnumerator PlayAfterDownAnim() {
		// With no gain (zero or negative), the new-fish badge stays hidden and the total is left
		// at the old value.
		if (_addedScore > 0) {
			NewFishCountText.text = _addedScore.ToString();
			NewFishCountAnimator.gameObject.SetActive(true);
			NewFishCountAnimator.SetTrigger("down");

			// منتظر پایان انیمشن پایین اومدن امتیاز اضافه شده
			while (AnimUtil.NewFishAnimStatus != AnimUtil.AnimationState.Ended) {
				yield return new WaitForSeconds(0.1f);
			}
			// Runs only after the badge's "down" animation reports Ended through AnimUtil.
			yield return StartCoroutine(StartIncrementScore());
		}
	}

	IEnumerator StartIncrementScore() {
		// Recomputed from the fields rather than passed in, which gives the same start value
		// AddFishCount clamped.
		int currentScore = _targetScore - _addedScore;
		yield return StartCoroutine(CountTo(currentScore, _targetScore));			
		yield return new WaitForSeconds(0.5f);		
		NewFishCountAnimator.SetTrigger("up");
	}

	public IEnumerator CountTo(int currentScore, int target) {	
		var start = currentScore;
		// Time.deltaTime is scaled time, so the count-up lasts AddScoreDuration seconds of game
		// time.
		for (var timer = 0f; timer < AddScoreDuration; timer += Time.deltaTime) {
			var progress = timer / AddScoreDuration;
			// The int cast truncates. Example: 120 to 150 at progress 0.5 gives 135.
			currentScore = (int)Mathf.Lerp(start, target, progress);
			SetAllFishCountText(currentScore);
			yield return null;
		}
		// The loop stops before progress reaches 1, so the exact target is written after it.
		currentScore = target;
		SetAllFishCountText(currentScore);
	}

	// *********************************************************************************************

	public void PauseButtonClicked () {
		_gameManager.Status = GameStatus.PauseGame;
		// A time scale of zero freezes scaled-time movement and WaitForSeconds until a handler
		// sets it back to 1.
		Time.timeScale = 0;
		PauseMenuPanel.SetActive(true);
	}

	// *********************************************************************************************

	public void MenuButtonPauseClicked () {
		// Time is restored before restarting, because the pause menu froze it.
		Time.timeScale = 1;
		_gameManager.RestartGame();		
	}
	public void MenuButtonGameOverClicked() {
		_gameManager.RestartGame();
		MyGameOverPanel.gameObject.SetActive(false);
	}

	// *********************************************************************************************

	public void ResetButtonPauseClicked () {
		Time.timeScale = 1;
		_gameManager.ReadyAgainWrapper();
	}

	// *********************************************************************************************

	public void ResumeButtonPauseClicked () {
		_gameManager.Status = GameStatus.PlayGame;
		Time.timeScale = 1;
		PauseMenuPanel.SetActive(false);
	}

	// *********************************************************************************************

	public void OpenFishStoreClicked() {
		MyFishStore.OpenStorePanel(gameObject);
	}
	
	

	// BirdIndicator Related

	void FollowBirdIndicator() {
		// Viewport y between 1 and 2 means the bird is between one and two screen heights above
		// the bottom, which is off-screen above the top.
		float minViewport = 1, maxViewport = 2;

		var birdViewport = Camera.main.WorldToViewportPoint(_gameManager.CurrentBirdModel.transform.position);
		// Example: viewport y 1.5 gives ratio 0.5 and a scale of 0.75. Any y at or below 1 clamps
		// to full size, and any y at or above 2 clamps to half.
		var ratio = (birdViewport.y - minViewport) / (maxViewport - minViewport);
		ratio = Mathf.Clamp01(ratio);
		var maxScale = Vector3.one * maxScaleBirdIndicator;
		var minScale = Vector3.one * minScaleBirdIndicator;		
		BirdIndicator.localScale = Vector3.Lerp(maxScale, minScale, ratio);
	
	}
	public void ShowBirdIndicator() {
		// The horizontal position is set only when the indicator turns on; later frames change
		// only its scale.
		if (!_showBirdIndicator) {
			Vector2 temp = BirdIndicator.anchoredPosition;			
			// Converts the bird's start x to canvas units. Example: viewport x 0.25 on an 800-wide
			// canvas gives anchored x 200.
			temp.x = Camera.main.WorldToViewportPoint(_gameManager.CurrentBirdModel.FirstPosition).x * CanvasRect.sizeDelta.x;
			BirdIndicator.anchoredPosition = temp;

			BirdIndicator.gameObject.SetActive(true);
			_showBirdIndicator = true;
		}
	}
	public void HideBirdIndicator() {
		if (_showBirdIndicator) {
			BirdIndicator.gameObject.SetActive(false);
			_showBirdIndicator = false;
		}
	}

	public void ChangeBirdIndicatorImage(Sprite newBird) {
		BirdIndicator.GetComponent<Image>().sprite = newBird;
	}

	public void ShowDailyRewardMessage() {
		MyDailyRewardMessage.ShowMessage();
	}

	public void ShowAddedFishScore(int score, Color color) {
		MyAddedScoreGenerator.ShowAddedFishScore(score, color);
	}

	// *********************************************************************************************

	public IEnumerator ShowNotification(string text) {
		// Returns an enumerator only; the caller must pass it to StartCoroutine, or nothing is
		// shown.
		NotificationText.text = text;
		NotificationAnimator.SetBool("on", true);
		yield return new WaitForSeconds(NotificationTime);
		NotificationAnimator.SetBool("on", false);
	}

	public void ShowTutorial(TutorialType type) {
		switch (type) {
			case TutorialType.Jump:
				TutorialText.text = "ﻥﺰﺑ ﻮﺘﺘﺸﮕﻧﺍ ﺵﺮﭘ ﯼﺍﺮﺑ";
				break;
			case TutorialType.Fly:
				TutorialText.text = "ﺭﺍﺩ ﻪﮕﻧ ﻮﺘﺘﺸﮕﻧﺍ ﺯﺍﻭﺮﭘ ﯼﺍﺮﺑ";
				break;
			default:
				// TutorialType values other than Jump and Fly throw before the tutorial text is
				// activated.
				throw new ArgumentOutOfRangeException("type", type, null);
		}
		TutorialText.gameObject.SetActive(true);
	}

	public void HideTutorial() {
		TutorialText.gameObject.SetActive(false);
	}
}
