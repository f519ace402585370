/*
 * Drives the main menu: it shows the current bird head and the affordable-birds badge, and marks
 * the gift chest open while any reward is still available. It switches between the subscribe and
 * unsubscribe buttons from the Alraren purchase inventory. Menu buttons hide this panel and open
 * the store, gift or settings panels. The rating button sends an Android intent to the store app's
 * page.
 */
using VelmeRel;
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour
{
    public static StartPanel Instance;
    public BirdStore BirdStorePanel;
    public Text BirdCountCouldBuyText;
    public Image HeadBirdImage;
    public GiftPanel MyGiftPanel;
    public Button GiftButton;
    public Sprite CloseChestSprite;
    public Sprite OpenChestSprite;
    public SettingsPanel MySettingsPanel;

    GameManager _gameManager;

    public GameObject block;
    public GameObject subscribeButton;
    public GameObject unsubscribeButton;
    void Awake()
    {
        Instance = this;
        _gameManager = GameManager.INSTANCE;
    }

    /// <summary>
    /// Subscribes to the inventory event before calling CheckInventory so the result reaches
    /// SetSubButton. OnDisable removes the handler, so repeated enables do not stack it.
    /// </summary>
    void OnEnable()
    {
        Alraren.Instance.iap.OnInventory += SetSubButton;
        Alraren.Instance.iap.CheckInventory();
        SetInfo();
        CheckRewardFishes();
        // A registered user also gets GiveRewardConsideringTime each time this panel is enabled.
        if (Alraren.IsRegistered)
        {
            Debug.Log("bug");
            Alraren.GiveRewardConsideringTime();
        }
    }

    void OnDisable()
    {
        Alraren.Instance.iap.OnInventory -= SetSubButton;
    }

    void SetInfo()
    {
        HeadBirdImage.sprite = _gameManager.CurrentBirdInfo.HeadSprite;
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
    /// Inventory callback: exactly one of the subscribe and unsubscribe buttons ends up active, and
    /// the wait overlay is hidden.
    /// </summary>
    public void SetSubButton()
    {
        Debug.Log("inventory" + Alraren.IsRegistered);
        subscribeButton.SetActive(!Alraren.IsRegistered);
        unsubscribeButton.SetActive(Alraren.IsRegistered);
        Alraren.Instance.waitOverlay.SetActive(false);
    }

    public void SubscribeClick()
    {
        Alraren.Instance.SubscribeRequest();
    }

    /// <summary>
    /// The block overlay stays up while the cancellation runs; both the success and the error
    /// callbacks clear it.
    /// </summary>
    public void UnsubscribeButton_Click()
    {
        block.SetActive(true);
        Alraren.CancelSubscribtion(_Unsubscribed, _UnsubscribeError);
    }

    void _Unsubscribed()
    {
        block.SetActive(false);
    }

    void _UnsubscribeError(string obj)
    {
        block.SetActive(false);
    }

    /// <summary>
    /// The chest looks open if either social reward has not been taken or an ad is ready; it is
    /// closed only when all three checks fail.
    /// </summary>
    void CheckRewardFishes()
    {
        if (_gameManager.IsCatchedBeforeRewards(GiftPanel.PrefsInstagramRewardsIsAdded) == false ||
            _gameManager.IsCatchedBeforeRewards(GiftPanel.PrefsTelegramRewardsIsAdded) == false ||
            TapsellHelper.Instance.IsAdAvailable)
        {
            GiftButton.image.sprite = OpenChestSprite;
        }
        else
        {
            GiftButton.image.sprite = CloseChestSprite;
        }
    }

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

    /// <summary>
    /// Same intent pattern as the gift panel's social button, but it uses ACTION_EDIT and the store
    /// app's package to open this game's details page.
    /// </summary>
    public void StarButtonClicked()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_EDIT"));
        intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=com.sytavel.fisherbirdss2"));
        intentObject.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    /// <summary>
    /// Opens the settings panel, which hides this menu and restores it when closed.
    /// </summary>
    public void CreditClicked()
    {
        MySettingsPanel.ShowPanel(gameObject);
    }
}
