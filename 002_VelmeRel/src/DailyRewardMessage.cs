/*
 * Reward popup: ShowMessage opens it, and OK grants 50 fish through the game manager and closes
 * it.
 */
using UnityEngine;

public class DailyRewardMessage : MonoBehaviour
{
    private GameManager _gameManager;
	// Use this for initialization
	void Start ()
	{
        _gameManager = GameManager.INSTANCE;
	}

    public void OkButtonClicked()
    {
        _gameManager.AddFish(50);
        gameObject.SetActive(false);

    }

    public void ShowMessage()
    {
        gameObject.SetActive(true);
    }
}
