/*
 * Exercises the Alraren subscription flow against the Server object: paying, subscribing, the
 * daily fish reward worked out from a fetched time, and unsubscribing with the server refusing or
 * confirming. Most tests rely on the Subscribe helper, which pays, subscribes and dismisses the
 * first-day reward message. Reward day counts come from a day-of-year value stored under
 * AlrarenLastReward in ObscuredPrefs, compared with the fetched time shifted by WorldTime's
 * testAdditionalDays. The last two tests check that message boxes queue behind an open one and run
 * their actions, and which events the VelmeRel variant raises.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using VelmeRel;
using Xunit;

public class SubscriptionTests : GameTest
{
    /// <summary>
    /// Leaves the game subscribed, with the first day's 1000 fish granted and the message box
    /// closed.
    /// </summary>
    static void Subscribe(string phone = Phone)
    {
        Pay(phone);
        Find<StartPanel>().SubscribeClick();
        Frame();
        Assert.Equal("Daily reward for 1 day(s): 1000 fish", Text("messageText"));
        Find<MessageBox>().OKButton_Click();
        Run(1);
    }

    [Fact]
    public void UnpaidSubscribeChangesNothing()
    {
        EnterGame();
        Find<StartPanel>().SubscribeClick();
        Run(1);

        Assert.False(Alraren.IsRegistered);
        Assert.True(Shown("subscribeButton"));
        Assert.False(Shown("MessageBox"));
        // Without payment the click only logs "not bought": no registration and no message box.
        Assert.Contains(Log, line => line.Contains("not bought"));
    }

    [Fact]
    public void SubscriberGets1000FishForTheFirstDayAndNothingMoreThatDay()
    {
        EnterGame();
        Subscribe();
        Assert.True(Alraren.IsRegistered);
        Assert.True(Shown("unsubscribeButton"));
        Assert.Equal(1000, Game.AllFishCount);

        // Opening and closing the gift panel on the same day must grant no second reward.
        Find<StartPanel>().GiftButtonClicked();
        Find<GiftPanel>().CloseButtonClicked();
        Run(1);
        Assert.False(Shown("MessageBox"));
        Assert.Equal(1000, Game.AllFishCount);
    }

    [Fact]
    public void FetchedTimeCountsTestDaysAndTheStartMenuGivesAtMostOneDay()
    {
        EnterGame();
        Subscribe();
        // The WorldTime object is destroyed before three test days are set; despite those days the
        // start menu still grants a single day's reward.
        UnityEngine.Object.Destroy(WorldTime.Instance.gameObject);
        WorldTime.Instance.testAdditionalDays = 3;

        Find<StartPanel>().GiftButtonClicked();
        Find<GiftPanel>().CloseButtonClicked();
        Frame();

        Assert.Equal("Daily reward for 1 day(s): 1000 fish", Text("messageText"));
        // The stored day is the shifted UTC time plus three days, so a shifted day 100 stores 103.
        Assert.Equal(DateTime.UtcNow.AddHours(3.5).AddDays(3).DayOfYear, ObscuredPrefs.GetInt("AlrarenLastReward"));
    }

    [Fact]
    public void UserStateAsksTheBillingAndTheTimeAndTheRewardWaitsForTheGame()
    {
        Launch();
        bool? registered = null;
        // Unpaid, the callback answers false right away, before any frame, and the wait overlay
        // stays hidden.
        Alraren.GetUserState(state => registered = state);
        Assert.False(registered);
        Assert.False(Alraren.Instance.waitOverlay.activeSelf);

        Pay();
        ObscuredPrefs.SetInt("AlrarenLastReward", DateTime.UtcNow.AddHours(3.5).DayOfYear - 2);
        // Paid, the overlay stays up until the next frame delivers true, and a last reward two
        // days back yields 2 days and 2000 fish.
        Alraren.GetUserState(state => registered = state);
        Assert.True(Alraren.Instance.waitOverlay.activeSelf);
        Frame();
        Assert.True(registered);
        Assert.False(Alraren.Instance.waitOverlay.activeSelf);
        Assert.Equal("Daily reward for 2 day(s): 2000 fish", Text("messageText"));

        Find<MessageBox>().OKButton_Click();
        // The fish are only added after IntroDone and two more frames.
        Alraren.IntroDone();
        Frame();
        Frame();
        Assert.Equal(2000, Game.AllFishCount);
    }

    [Fact]
    public void TheDaysSinceTheLastRewardCountAcrossTheNewYear()
    {
        Launch();
        Pay();
        DateTime today = DateTime.UtcNow.AddHours(3.5).Date;
        // The test days carry the fetched date to 1 January of next year, while the last reward is
        // 30 December; in a non-leap year that is day 364 against day 1, yet the count must come
        // out as 2.
        WorldTime.Instance.testAdditionalDays = (new DateTime(today.Year + 1, 1, 1) - today).Days;
        ObscuredPrefs.SetInt("AlrarenLastReward", new DateTime(today.Year, 12, 30).DayOfYear);
        Alraren.GetUserState(state => { });
        Frame();
        Assert.Equal("Daily reward for 2 day(s): 2000 fish", Text("messageText"));
    }

    [Fact]
    public void ATimeAnswerWithoutADateEndsTheWaitWithTheErrorMessage()
    {
        Launch();
        Pay();
        // The time reply carries a status and message but no date, and it must still close the
        // wait overlay and show the error.
        Server.timeFailure = "{\"status\":\"FAILED\",\"message\":\"Invalid API key.\"}";
        Alraren.GetUserState(state => { });
        Frame();
        Assert.False(Alraren.Instance.waitOverlay.activeSelf);
        Assert.Equal("Could not reach the server to get the time.", Text("messageText"));
    }

    [Fact]
    public void WithNoPhoneNumberTheStatusCheckAndTheUnsubscribeStillAskTheServer()
    {
        EnterGame();
        bool? registered = null;
        // Even with no phone the status check goes to the server and answers false after a frame.
        Alraren.Instance.IsUserRegistered(state => registered = state);
        Frame();
        Assert.False(registered);

        Subscribe("");
        // The server subscription is added with the same empty phone, and the unsubscribe then
        // succeeds.
        Server.AddSubscription("token-1", "");
        Find<StartPanel>().UnsubscribeButton_Click();
        Frame();
        Assert.False(Shown("block"));
        Assert.False(Alraren.IsRegistered);
    }

    [Fact]
    public void UnsubscribeCancelsOnTheServerAndARefusalKeepsTheButtons()
    {
        EnterGame();
        Subscribe();

        // The server has no subscription yet, so it refuses: the block shows during the request,
        // then hides, and the user stays registered.
        Find<StartPanel>().UnsubscribeButton_Click();
        Assert.True(Shown("block"));
        Frame();
        Assert.False(Shown("block"));
        Assert.True(Alraren.IsRegistered);
        Assert.True(Shown("unsubscribeButton"));

        Server.AddSubscription("token-1", Phone);
        Find<StartPanel>().UnsubscribeButton_Click();
        Frame();
        Assert.False(Shown("block"));
        Assert.False(Alraren.IsRegistered);
        Assert.True(Shown("subscribeButton"));
        Assert.False(Shown("unsubscribeButton"));
    }

    [Fact]
    public void MessageBoxesQueueBehindAnOpenOneAndRunTheirActions()
    {
        Launch();
        MessageBox box = Find<Loader>().messageBox;
        string done = "";
        // The question asked while "first" is open waits in the queue and appears only after OK.
        box.Show("first", () => done += "ok ");
        box.Ask("second?", () => done += "yes ", () => done += "no ");
        Assert.Equal("first", Text("messageText"));
        Assert.True(Shown("messageLayout"));
        Assert.False(Shown("questionLayout"));

        box.OKButton_Click();
        Assert.Equal("second?", Text("messageText"));
        Assert.True(Shown("questionLayout"));
        box.NoButton_Click();
        Assert.False(Shown("MessageBox"));
        box.Ask("third?", () => done += "yes ");
        box.YesButton_Click();
        box.Show("fourth", () => done += "closed");
        // Close on a shown message runs its action, which gives the final "closed".
        box.CloseButton_Click();

        Assert.Equal("ok no yes closed", done);
    }

    [Fact]
    public void VelmeRelMessageBoxAlsoRaisesActivateAndCloseEvents()
    {
        // The component is wired by hand, with each layout a fresh object, and starts inactive.
        var box = new GameObject("Box").AddComponent<VelmeRel.MessageBox>();
        box.myGameObject = box.gameObject;
        box.messageText = box.gameObject.AddComponent<Text>();
        box.questionLayout = new GameObject("Question");
        box.messageLayout = new GameObject("Message");
        box.myGameObject.SetActive(false);
        string done = "";
        box.OnActivate += () => done += "open ";
        box.OnClose += () => done += "close ";

        box.Show("hello", () => done += "ok ");
        box.Ask("sure?", () => done += "yes ", () => done += "no ");
        box.OKButton_Click();
        Assert.Equal("sure?", box.messageText.text);
        box.CloseButton_Click();

        // Each box raises open, then runs its action, then raises close; Close on the question
        // runs its no action.
        Assert.Equal("open ok close open no close ", done);
        Assert.False(box.myGameObject.activeSelf);
    }
}
