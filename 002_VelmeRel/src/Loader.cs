/*
 * Connects the Alraren registration and reward events to the game's interface. It keeps itself and
 * a shared MessageBox alive across scene loads, subscribes to Alraren's static events and then
 * asks Alraren to show the intro. A finished intro loads the "game" scene. A reward notice appears
 * in the message box, and its fish are granted once the player dismisses it. Two server messages
 * are mapped to configured texts.
 */
using VelmeRel;
using UnityEngine;

public class Loader : MonoBehaviour
{

    public MessageBox messageBox;

    [Multiline]
    public string congrats;
    [Multiline]
    public string error;
    [Multiline]
    public string dailyReward;

    /// <summary>
    /// Holds the computed fish amount between showing the reward notice and the player dismissing
    /// it; a second reward arriving before then overwrites it.
    /// </summary>
    int reward = 0;
    void Start()
    {
        DontDestroyOnLoad(gameObject);

        DontDestroyOnLoad(messageBox.myGameObject);
        messageBox.Deactivate();

        // Subscribing happens before ShowIntro because ShowIntro raises OnIntroDone at once for
        // registered users; ShowIntro also reads Alraren.Instance, which Alraren's Awake must
        // already have set.
        Alraren.OnIntroDone += Alraren_OnIntroDone;
        Alraren.OnUserStateChanged += Alraren_OnUserStateChanged;
        Alraren.OnReward += Alraren_OnReward;
        Alraren.OnMessage += Alraren_OnMessage;
        Alraren.ShowIntro();
    }

    private void Alraren_OnMessage(Messages message)
    {
        switch (message)
        {
            case Messages.CongratsOnSubscribe:
                messageBox.Show(congrats);
                break;
            case Messages.CannotConnectToServerToFetchTime:
                messageBox.Show(error);
                break;
            // The remaining message kinds produce no visible response here.
            case Messages.ReturnToMarket:
                break;
            case Messages.NoInternetAccess:
                break;
            case Messages.UserCancellationOnMarket:
                break;
            default:
                break;
        }
    }

    private void Alraren_OnReward(int days)
    {
        // Each rewarded day is worth 1000 fish, so a three-day reward gives 3000; the format text
        // receives the day count as {0} and the fish as {1}.
        reward = days * 1000;
        // Show gives the callback to both OK and close, so the fish are granted however the notice
        // is dismissed; if another message is open, the notice waits in the queue.
        messageBox.Show(string.Format(dailyReward, days, reward), _GiveReward);
    }

    private void _GiveReward()
    {
        Debug.Log("give " + reward + " fish");
        GameManager.AddFishWhenPossible(reward);
    }

    private void Alraren_OnUserStateChanged(bool obj)
    {
        
    }

    private void Alraren_OnIntroDone()
    {
        Application.LoadLevel("game");
    }
}
