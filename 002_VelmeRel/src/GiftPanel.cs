/*
 * Offers fish rewards for watching a video ad or for opening two social pages, and credits them
 * through the GameManager. The video path checks that an ad is available, shows it and pays out
 * only on a successful result. The social buttons launch the external page, then pass a prefs key
 * and the amount to AddFishRewards. The two key constants are public so StartPanel can test
 * whether those rewards were already taken.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

public class GiftPanel : MonoBehaviour
{
    public const string PrefsInstagramRewardsIsAdded = "InstagramRewardsIsAdded";
    public const string PrefsTelegramRewardsIsAdded = "TelegramRewardsIsAdded";

    public GeneralMessage MyGeneralMessage;
    public Text TelegramText;
    public Text InstagramText;
    public Text VideoText;

    GameManager _gameManager;
    private GameObject _previousPanel;

    const int telegramFishGift = 500;
    const int instagramFishGift = 500;
    const int videoFishGift = 300;

    void Start()
    {
        _gameManager = GameManager.INSTANCE;
        // Each label gets its reward amount appended to fixed text, so changing the constants also
        // changes the numbers shown.
        TelegramText.text = "ﺪﯾﻮﺸﺑ ﻮﻀﻋ ﺎﻣ ﻡﺍﺮﮕﻠﺗ ﻝﺎﻧﺎﮐ ﺭﺩ \n ﺪﯾﺮﯿﮕﺑ ﻩﺰﯾﺎﺟ ﯽﻫﺎﻣ " + telegramFishGift;
        InstagramText.text = "ﺪﯾﻮﺸﺑ ﻮﻀﻋ ﺎﻣ ﻡﺍﺮﮔﺎﺘﺴﻨﯾﺍ ﻪﺤﻔﺻ ﺭﺩ \n ﺪﯾﺮﯿﮕﺑ ﻩﺰﯾﺎﺟ ﯽﻫﺎﻣ " + instagramFishGift;
        VideoText.text = "ﺪﯿﻨﯿﺒﺑ ﯽﺗﺎﻐﯿﻠﺒﺗ ﻢﻠﯿﻓ \n ﺪﯾﺮﯿﮕﺑ ﻩﺰﯾﺎﺟ ﯽﻫﺎﻣ " + videoFishGift;
    }

    public void OpenPanel(GameObject pp)
    {
        _previousPanel = pp;
        gameObject.SetActive(true);
    }

    public void CloseButtonClicked()
    {
        if (_previousPanel != null)
        {
            _previousPanel.SetActive(true);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// When no ad is ready, the player gets a message instead of an attempt to show one.
    /// </summary>
    public void AdVideoButtonClicked()
    {
        if (TapsellHelper.Instance.IsAdAvailable)
        {
            TapsellHelper.Instance.ShowAd(_AdDone);
        }
        else
        {
            MyGeneralMessage.ShowMessage(".ﺖﺴﯿﻧ ﻩﺩﺎﻣﺁ ﯽﺗﺎﻐﯿﻠﺒﺗ ﯼﻮﺋﺪﯾﻭ ﭻﯿﻫ \n .ﺪﯿﻨﮐ ﺵﻼﺗ ﺍﺪﻌﺑ ﺎﻔﻄﻟ");
        }
    }

    /// <summary>
    /// Callback from the ad helper: Error shows a retry message, Showed or Installed adds 300 fish,
    /// and any other result does nothing.
    /// </summary>
    void _AdDone(AdShowResult result, string error)
    {
        print("video Ads done. status : " + result);
        if (result == AdShowResult.Error)
        {
            MyGeneralMessage.ShowMessage(".ﺖﺳﺍ ﻩﺪﺸﻧ ﺶﺨﭘ ﯽﺘﺳﺭﺩ ﻪﺑ ﻮﯾﺪﯾﻭ \n .ﺪﯿﻨﮐ ﯽﻌﺳ ﻩﺭﺎﺑﻭﺩ ﺎﻔﻄﻟ");
        }
        else if (result == AdShowResult.Showed ||
            result == AdShowResult.Installed)
        {
            _gameManager.AddFish(videoFishGift);
        }
    }

    /// <summary>
    /// Builds an Android view intent for the channel link, limits it to the messaging app's package
    /// and starts it from Unity's current activity. It then calls AddFishRewards with the Telegram
    /// key.
    /// </summary>
    public void TelegramButtonClicked()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
        intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", "tg://resolve?domain=sytavel"));
        intentObject.Call<AndroidJavaObject>("setPackage", "org.telegram.messenger");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        _gameManager.AddFishRewards(PrefsTelegramRewardsIsAdded, telegramFishGift);
    }

    public void InstagramButtonClicked()
    {
        Application.OpenURL("instagram://user?username=obvenex");
        _gameManager.AddFishRewards(PrefsInstagramRewardsIsAdded, instagramFishGift);
    }
}
