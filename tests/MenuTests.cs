/*
 * Exercises the menu panels after entering the game: start-menu totals and chest, subscription
 * buttons, the bird and fish stores, gifts from ads and social links, and settings. Panels are
 * checked by looking objects up by name, and native and URL calls are checked through the log.
 */
using UnityEngine;
using UnityEngine.UI;
using VelmeRel;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Going to the gift panel and closing it brings the start panel back, so the values read
    /// afterwards reflect the current state.
    /// </summary>
    static void ReopenStartPanel()
    {
        Find<StartPanel>().GiftButtonClicked();
        Find<GiftPanel>().CloseButtonClicked();
    }

    [Fact]
    public void StartMenuShowsTotalsHeadBadgeChestAndSubscribeButton()
    {
        EnterGame();
        Assert.Equal("0", Text("AllFishCountText"));
        Assert.Equal("0", Text("HighScoreText"));
        Assert.Equal("GullHead", Sprite("HeadBirdImage"));
        Assert.False(Shown("Badge"));
        Assert.Equal("OpenChestSprite", Sprite("GiftButton"));
        Assert.True(Shown("subscribeButton"));
        Assert.False(Shown("unsubscribeButton"));

        Game.AddFish(2500);
        Game.AddFishRewards(GiftPanel.PrefsTelegramRewardsIsAdded, 0);
        Game.AddFishRewards(GiftPanel.PrefsInstagramRewardsIsAdded, 0);
        Run(1);
        ReopenStartPanel();
        // 2500 fish shows with a thousands separator as 2,500 and is enough for two birds.
        Assert.Equal("2,500", Text("AllFishCountText"));
        Assert.Equal("2", Text("BirdCountCouldBuyText"));
        // With both social rewards taken and no ad ready, the chest shows closed; making an ad
        // ready opens it again.
        Assert.Equal("CloseChestSprite", Sprite("GiftButton"));

        TapsellHelper.Instance.MakeAdReady(AdShowResult.Showed);
        ReopenStartPanel();
        Assert.Equal("OpenChestSprite", Sprite("GiftButton"));
    }

    [Fact]
    public void SubscribeButtonsFollowTheInventoryAfterThePanelWasHidden()
    {
        EnterGame();
        ReopenStartPanel();
        Pay();
        // The overlay is switched on first so that the test can see SubscribeClick hide it once
        // the paid subscription is found.
        Alraren.Instance.waitOverlay.SetActive(true);

        Find<StartPanel>().SubscribeClick();

        Assert.True(Shown("unsubscribeButton"));
        Assert.False(Shown("subscribeButton"));
        Assert.False(Alraren.Instance.waitOverlay.activeSelf);
    }

    [Fact]
    public void BirdStoreBrowsesWithWrapAroundAndBuysOrSelectsBirds()
    {
        EnterGame();
        Find<StartPanel>().StoreButtonClicked();
        BirdStore store = Find<BirdStore>();
        Assert.Equal("Gull", Text("BirdNameText"));
        Assert.Equal("SelectedSprite", Sprite("BirdStatusImage"));

        // One step right from Gull reaches Kingfisher; the two steps left undo that and go one
        // past Gull to Pelican, which the purchase below shows is Birds[1].
        store.RightButtonClicked();
        Assert.Equal("Kingfisher", Text("BirdNameText"));
        Assert.Equal("10,000", Text("BirdPriceText"));
        Assert.Equal("LockSprite", Sprite("LockImage"));
        store.LeftButtonClicked();
        store.LeftButtonClicked();
        Assert.Equal("Pelican", Text("BirdNameText"));
        Assert.Equal("Eats with a big beak.", Text("BirdDescText"));
        Assert.Equal("0", Text("BirdRecordText"));

        store.BirdButtonClicked();
        Assert.False(Shown("BirdStore"));
        // Choosing an unowned bird hides the store behind a buy prompt showing Pelican's price of
        // 500; answering No brings the store back.
        Assert.Equal("500", Text("PriceText"));
        Find<BuyMessage>().NoButtonClicked();
        Assert.True(Shown("BirdStore"));
        Assert.False(Shown("BuyMessage"));
        Assert.Equal("KingfisherIcon", Sprite("LeftBirdOutImage"));

        store.BirdButtonClicked();
        Find<BuyMessage>().YesButtonClicked();
        // With no fish, Yes opens the not-enough-fish panel and leaves the bird unsold; that
        // panel's OK returns to the store.
        Assert.True(Shown("NoFishPanel"));
        Assert.False(Game.Birds[1].IsSold);
        store.OnnotenoghFishOk();
        Assert.True(Shown("BirdStore"));
        Assert.False(Shown("NoFishPanel"));

        Game.AddFish(600);
        Run(1);
        store.BirdButtonClicked();
        Find<BuyMessage>().YesButtonClicked();
        Run(1);
        // 600 fish less the 500 price leaves 100, and the purchase also stores the sold flag and
        // makes Pelican the current bird.
        Assert.Equal("100", Text("AllFishCountText"));
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("SoldStatusBird_1", 0));
        Assert.Equal(1, Game.CurrentBirdIndex);
        Assert.Equal("Pelican", Game.CurrentBirdModel.GetComponent<BirdInfo>().Name);

        store.RightButtonClicked();
        // Gull is owned, so the button offers to select it, and selecting saves index 0 under
        // CurrentBirdIndex.
        Assert.True(Shown("selectText"));
        store.BirdButtonClicked();
        Assert.Equal(0, Game.CurrentBirdIndex);
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("CurrentBirdIndex", -1));

        store.RightButtonClicked();
        store.RightButtonClicked();
        store.CloseButton();
        Find<StartPanel>().StoreButtonClicked();
        Assert.Equal("GullIcon", Sprite("RightBirdOutImage"));
    }

    [Fact]
    public void FishStoreBrowsesPacksAndAnUnpaidPurchaseGivesNoFish()
    {
        EnterGame();
        Hud.OpenFishStoreClicked();
        FishStore store = Find<FishStore>();
        Assert.Equal("5,000", Text("PackagePriceText"));
        // The first pack costs 5,000 and holds 5,000 fish; the next one to the right is the
        // all-birds pack at 40,000.
        Assert.Equal("5,000", Text("FishNumberInPackageText"));
        store.RightButtonClicked();
        Assert.Equal("All birds", Text("FishNumberInPackageText"));
        Assert.Equal("40,000", Text("PackagePriceText"));
        Assert.False(Shown("CrossImage"));
        store.LeftButtonClicked();
        Assert.Equal("Pack0", Sprite("RightPackageImage"));

        store.LockEverything();
        // The purchase is left failing, so buying logs the failure, adds no fish, leaves no
        // waiting message and keeps Adad ads on, while the purchase event is still tracked with
        // fishpack0.
        store.BuyPackage();

        Assert.Equal(0, Game.AllFishCount);
        Assert.False(Shown("WaitingMessage"));
        Assert.Contains("InAppPurchases Log : item 0 not bought, no store here", Log);
        Assert.Contains(Log, line => line.Contains("UnityHelper.trackEvent(") && line.Contains("fishpack0"));
        Assert.True(Game.IsEnableAdad());
        store.CloseButtonClicked();
        Assert.False(Shown("FishStore"));
    }

    [Fact]
    public void PaidPacksAddFishOrFreeAllBirdsAndTurnAdadAdsOff()
    {
        EnterGame();
        InAppPurchases.Instance.purchasesSucceed = true;
        Hud.OpenFishStoreClicked();
        FishStore store = Find<FishStore>();

        store.BuyPackage();
        Assert.Equal(5000, Game.AllFishCount);
        Assert.False(Game.IsEnableAdad());
        store.LeftButtonClicked();
        store.BuyPackage();
        // The first pack gives 5000 fish and turns Adad ads off, and the pack one step left adds
        // 20000 more, making 25000; two steps right reach the all-birds pack, which marks every
        // bird sold.
        Assert.Equal(25000, Game.AllFishCount);
        store.RightButtonClicked();
        store.RightButtonClicked();
        store.BuyPackage();
        Assert.All(Game.Birds, bird => Assert.True(bird.IsSold));
    }

    [Fact]
    public void VideoGiftNeedsAReadyAdAndGives300Fish()
    {
        EnterGame();
        Find<StartPanel>().GiftButtonClicked();
        Frame();
        GiftPanel gifts = Find<GiftPanel>();
        Assert.False(Game.HasTapsellVideo());

        gifts.AdVideoButtonClicked();
        // With no ad ready, the video button only shows a message.
        Assert.True(Shown("GeneralMessage"));
        Find<GeneralMessage>().OkButtonPressed();

        TapsellHelper.Instance.MakeAdReady(AdShowResult.Showed);
        Assert.True(Game.HasTapsellVideo());
        gifts.AdVideoButtonClicked();
        // A ready ad that reports Showed pays 300 fish without a message; one that reports an
        // error shows the message and pays nothing.
        Assert.Equal(300, Game.AllFishCount);
        Assert.False(Shown("GeneralMessage"));

        TapsellHelper.Instance.MakeAdReady(AdShowResult.Error, "video failed");
        gifts.AdVideoButtonClicked();
        Assert.True(Shown("GeneralMessage"));
        Assert.Equal(300, Game.AllFishCount);
    }

    [Fact]
    public void TelegramAndInstagramOpenTheirLinksAndEachGive500FishOnce()
    {
        EnterGame();
        Find<StartPanel>().GiftButtonClicked();
        Frame();
        GiftPanel gifts = Find<GiftPanel>();

        gifts.TelegramButtonClicked();
        gifts.InstagramButtonClicked();
        gifts.TelegramButtonClicked();
        gifts.InstagramButtonClicked();

        // Each link pays 500 once, so four clicks give 1000 rather than 2000. Telegram goes
        // through a logged Android intent, and Instagram goes through OpenURL, which the stub only
        // logs.
        Assert.Equal(1000, Game.AllFishCount);
        Assert.Contains(Log, line => line.Contains("setData(android.net.Uri.parse(tg://resolve?domain=sytavel))"));
        Assert.Contains(Log, line => line.Contains("startActivity(android.content.Intent)"));
        Assert.Contains("OpenURL instagram://user?username=obvenex", Log);
        gifts.CloseButtonClicked();
        Assert.True(Shown("StartPanel"));
    }

    [Fact]
    public void SettingsShowTheVersionSetTheVolumeAndOpenCredits()
    {
        EnterGame();
        Find<StartPanel>().CreditClicked();
        Frame();
        // Settings replaces the start panel and shows version 1.0.
        Assert.False(Shown("StartPanel"));
        Assert.Equal("1.0", Text("VersionText"));

        Slider volume = GameObject.Find("VolumeSlider").GetComponent<Slider>();
        Image icon = GameObject.Find("VolumeImage").GetComponent<Image>();
        // The stub slider starts at 1 and raises onValueChanged only on a change, so each of these
        // assignments reaches the volume handler: 0 gives a red icon, 0.3 yellow and 0.8 white,
        // and the listener volume follows the value.
        volume.value = 0;
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(Color.red, icon.color);
        volume.value = 0.3f;
        Assert.Equal(Color.yellow, icon.color);
        volume.value = 0.8f;
        Assert.Equal(0.8f, AudioListener.volume);
        Assert.Equal(Color.white, icon.color);

        // Credits hide settings, and closing credits and then settings leads back to the start
        // panel.
        Find<SettingsPanel>().CreditClicked();
        Assert.True(Shown("CreditPanel"));
        Assert.False(Shown("SettingsPanel"));
        Find<CreditPanel>().CloseButtonClicked();
        Find<SettingsPanel>().CloseButtonClicked();
        Assert.True(Shown("StartPanel"));

        Find<StartPanel>().StarButtonClicked();
        // Rating opens the Bazaar details page through a logged Android intent aimed at the Bazaar
        // package.
        Assert.Contains(Log, line => line.Contains("parse(bazaar://details?id=com.sytavel.fisherbirdss2)"));
        Assert.Contains(Log, line => line.Contains("setPackage(com.farsitel.bazaar)"));
    }
}
