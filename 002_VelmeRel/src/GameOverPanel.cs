/*
 * Shows end-of-round results from the GameManager and lets the player jump to the bird store or
 * the gift panel. Each jump hides this panel and passes it along as the panel to return to.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    public Text ScoreText;
    public Text BestScoreText;
    public Text BestScoreCurrentBirdText;
    public Text TimeText;
    public Text BirdCountCouldBuyText;
    public Image CurrentBirdImage;
    public Image CurrentHeadBirdImage;
    public Button PlayButton;

    public BirdStore BirdStorePanel;
    public GiftPanel MyGiftPanel;

    GameManager _gameManager;

    void OnEnable()
    {
        ChangeBird();
    }

    public void ShowInfo()
    {
        // The manager is cached here, before SetActive(true) below triggers OnEnable, because
        // ChangeBird reads it.
        if (_gameManager == null)
        {
            _gameManager = GameManager.INSTANCE;
        }

        ScoreText.text = _gameManager.CurrentScore.ToString();
        TimeText.text = CalculatePlayedTime();
        CurrentBirdImage.sprite = _gameManager.CurrentBirdInfo.IconSprite;
        BestScoreText.text = _gameManager.HighScore.ToString();
        BestScoreCurrentBirdText.text = _gameManager.HighScoreCurrentBird.ToString();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets the bird head sprite and shows the affordable-birds badge only when the count is above
    /// zero.
    /// </summary>
    void ChangeBird()
    {
        CurrentHeadBirdImage.sprite = _gameManager.CurrentBirdInfo.HeadSprite;
        int _birdsCount = _gameManager.GetBirdsCountCouldBuy();

        if (_birdsCount > 0)
        {
            BirdCountCouldBuyText.transform.parent.gameObject.SetActive(true);
            BirdCountCouldBuyText.text = _birdsCount.ToString();
        }
        else
        {
            BirdCountCouldBuyText.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Splits seconds into minutes and seconds: 125.7 gives 2 and 5, formatted as 02:05.
    /// </summary>
    string CalculatePlayedTime()
    {
        float _second = _gameManager.TimePlayed;
        int _sec = Mathf.FloorToInt(_second % 60);
        int _min = Mathf.FloorToInt(_second / 60);
        return string.Format("{0:00}:{1:00}", _min, _sec);
    }

    /// <summary>
    /// Each button hides this panel first and then hands it to the target, so closing there brings
    /// it back.
    /// </summary>
    public void StoreButtonClicked()
    {
        gameObject.SetActive(false);
        BirdStorePanel.OpenStorePanel(gameObject);
    }

    public void GiftButtonClicked()
    {
        gameObject.SetActive(false);
        MyGiftPanel.OpenPanel(gameObject);
    }
}
