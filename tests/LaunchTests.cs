/*
 * Checks the launch path: the phone registration and a subscription decide whether the intro is
 * skipped, elapsed time drives the splash and the daily reward, and progress and encrypted prefs
 * must survive a restart on the same profile.
 */
using System;
using UnityEngine;
using VelmeRel;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void NewPlayerIsSentToIntroAndEntersTheGameOnceThePhoneIsRegistered()
    {
        Launch();
        // No intro scene is registered, so a new player's launch only logs that it could not be
        // loaded, and no GameManager exists yet.
        Assert.Contains(Log, line => line.Contains("'Intro' couldn't be loaded"));
        Assert.Null(Find<GameManager>());

        Alraren.PhoneNumberRegistered("09121234567");
        Frame();

        Assert.Equal("09121234567", Alraren.PhoneNumber);
        // The number registered as 09121234567 is reported with its leading 0 replaced by 98.
        Assert.Contains("application_enter 989121234567", Server.events);
        Assert.NotNull(Find<GameManager>());
        Assert.NotNull(Find<Loader>());
        Assert.NotNull(Alraren.Instance.iap);
    }

    [Fact]
    public void SubscriberGoesStraightToTheGame()
    {
        Launch();
        Pay();
        Alraren.Instance.SubscribeRequest();
        Restart();
        // The log is cleared so that only the first frame after relaunch is checked for any
        // mention of the intro.
        Log.Clear();
        Frame();

        Assert.NotNull(Find<GameManager>());
        Assert.DoesNotContain(Log, line => line.Contains("Intro"));
    }

    [Fact]
    public void SplashHidesAfterThreeSecondsThenALaunchADayLaterShowsTheDailyReward()
    {
        EnterGame();
        Assert.False(Shown("Splash"));
        Assert.False(Shown("DailyRewardMessage"));

        // Moving the last play day back by two days makes the next launch count as a new day.
        long twoDaysAgo = DateTimeUtil.GetCurrentUnixTimestampSeconds() - 2 * 86400;
        EncryptedPlayerPrefs.SetString("LastDayPlayed", twoDaysAgo.ToString());
        Restart();
        Alraren.IntroDone();
        Frame();
        Run(2.8f);
        Assert.True(Shown("Splash"));
        // The splash still shows 2.8 s after the intro and is gone by 3.1 s, so it lasts about
        // three seconds.
        Run(0.3f);
        Assert.False(Shown("Splash"));
        Assert.True(Shown("DailyRewardMessage"));

        Find<DailyRewardMessage>().OkButtonClicked();
        Run(1);
        Assert.Equal(50, Game.AllFishCount);
        Assert.Equal("50", Text("AllFishCountText"));
    }

    [Fact]
    public void ADayCountsOnlyWhenItHasFullyPassed()
    {
        long now = DateTimeUtil.GetCurrentUnixTimestampSeconds();
        Assert.False(DateTimeUtil.IsPassOneDayFromDate(now - 86400 + 60));
        // A time exactly 86400 seconds back counts as a day, a minute less does not, and a date
        // three days ahead does not either.
        Assert.True(DateTimeUtil.IsPassOneDayFromDate(now - 86400));
        Assert.False(DateTimeUtil.IsPassOneDayFromDate(now + 86400 * 3));
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        EnterGame();
        Game.AddFish(700);
        Game.BuyNewBird(1);
        Game.SelectNewBird(1);
        Game.AddFishRewards(GiftPanel.PrefsTelegramRewardsIsAdded, 500);
        StartRound();
        EatAFish();
        while (Game.Status != GameStatus.GameOver)
            Frame();
        int score = Game.CurrentScore;

        Restart();
        Alraren.IntroDone();
        Frame();

        // The fish total is 700 added, less 500 spent on the Pelican, plus the 500 Telegram
        // reward, plus the round's score.
        Assert.Equal(700 - 500 + 500 + score, Game.AllFishCount);
        Assert.Equal(1, Game.CurrentBirdIndex);
        Assert.True(Game.Birds[1].IsSold);
        Assert.Equal(score, Game.HighScore);
        Assert.Equal(score, Game.GetHighScoreBird(1));
        Assert.True(Game.IsCatchedBeforeRewards(GiftPanel.PrefsTelegramRewardsIsAdded));
        Assert.Equal("Pelican", Game.CurrentBirdInfo.Name);
    }

    [Fact]
    public void SavedValueAlteredOutsideTheGameReadsAsItsDefault()
    {
        EnterGame();
        Game.AddFish(300);
        PlayerPrefs.SetString("AllFlashCount", "99999");
        // A plain write under that key is not in the encrypted form, so reading it back gives the
        // default -1.
        Assert.Equal(-1, EncryptedPlayerPrefs.GetInt("AllFlashCount", -1));
        Assert.Equal("none", EncryptedPlayerPrefs.GetString("NeverSet", "none"));

        EncryptedPlayerPrefs.SetInt("AllFlashCount", 300);
        Assert.Equal(300, EncryptedPlayerPrefs.GetInt("AllFlashCount", -1));
    }
}
