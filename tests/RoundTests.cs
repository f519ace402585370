/*
 * Exercises one round of play end to end through helpers inherited from GameTest: the ready
 * countdown, the tap that starts flight, eating fish, and the two ways a round ends (falling into
 * the water or meeting the crocodile). Most tests begin with EnterGame then StartRound, and then
 * steer the bird by setting its transform directly, so the collision shows up after a following
 * frame. The game-over checks cover the panel texts, per-bird and overall records, and the fish
 * total counting up. The last test walks the pause, reset, menu and quit paths in order and checks
 * Time.timeScale at each step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void BirdComesInByItselfThenATapStartsPlayAndEatingAFishScores()
    {
        EnterGame();
        // The round goes GoReady, then Ready after 1.5 seconds with the bird back at
        // FirstPosition, and only a tap moves it on to PlayGame.
        Game.ReadyGameWrapper();
        Assert.Equal(GameStatus.GoReady, Game.Status);
        Run(1.5f);
        Assert.Equal(GameStatus.Ready, Game.Status);
        Assert.True(Shown("ReadyTextObject"));
        Assert.Equal(Game.CurrentBirdModel.FirstPosition, Game.CurrentBirdModel.transform.position);

        Tap();
        Assert.Equal(GameStatus.PlayGame, Game.Status);
        Assert.False(Shown("ReadyTextObject"));
        Assert.True(Game.CurrentBirdModel.transform.position.y > Game.CurrentBirdModel.FirstPosition.y);

        Fish fish = EatAFish();
        Assert.True(Game.CurrentScore >= fish.Score);
        Assert.Equal(Game.CurrentScore.ToString(), Text("ScoreHudText"));
        // An eaten fish is disabled rather than removed: its collider is switched off and its
        // sprite becomes the skeleton.
        Assert.False(fish.MyCollider.enabled);
        Assert.Equal(fish.Skeleton, fish.MySpriteRenderer.sprite);
        Assert.True(Hud.NotificationAnimator.GetBool("on"));
    }

    [Fact]
    public void FishWorthMoreThanOnePointShowsAPopupInItsColourThatGoesBackToThePool()
    {
        EnterGame();
        StartRound();
        Fish fish = null;
        // The lambda assigns fish on every poll, so once the loop stops it holds the live fish
        // that satisfied the condition, worth more than one point.
        FlyUntil(() => (fish = LiveFish()) != null && fish.Score > 1);
        // The popups already active are recorded first, so that Except below picks out only the
        // popup this fish creates.
        Text[] shown = Popups();
        Game.CurrentBirdModel.transform.position = fish.transform.position;
        Frame();

        // The popup text is "+ " followed by the score, so a fish worth 3 shows "+ 3".
        Text popup = Popups().Except(shown).First(text => text.text == "+ " + fish.Score);
        Assert.Equal(fish.MyColor, popup.color);
        // Moving the bird off to (-1, -5) uses the same position the record test uses to end a
        // round; after 1.1 seconds the popup must have been deactivated, which returns it to the
        // pool.
        Game.CurrentBirdModel.transform.position = new Vector3(-1, -5);
        Run(1.1f);
        Assert.False(popup.gameObject.activeSelf);
    }

    /// <summary>
    /// Only active clones count, because pooled popups stay in the scene inactive.
    /// </summary>
    static Text[] Popups() => EngineLoop.AllObjects.Where(go => go.name == "AddedScore(Clone)" && go.activeSelf)
        .Select(go => go.GetComponent<Text>()).ToArray();

    [Fact]
    public void FallingIntoTheWaterSplashesAndEndsTheRound()
    {
        EnterGame();
        StartRound();
        // No tap is given, so the bird drops into the water within three seconds.
        Run(3);

        Assert.Equal(GameStatus.GameOver, Game.Status);
        Assert.True(Game.SplashWater.GetBool("play"));
        Assert.True(Shown("GameOverPanel"));
        Vector3 stopped = Game.CurrentBirdModel.transform.position;
        // A further second of running must leave the bird exactly where it stopped.
        Run(1);
        Assert.Equal(stopped, Game.CurrentBirdModel.transform.position);
    }

    [Fact]
    public void CrocodileAtASurfaceRockEndsTheRoundWhenTheBirdComesNear()
    {
        EnterGame();
        StartRound();
        FlyUntil(() => Game.MyCrocodile.gameObject.activeSelf);
        // The crocodile must stand within 0.1 units in x of an active surface rock.
        Assert.Contains(EngineLoop.AllObjects, go => go.name == "rock_surface(Clone)" && go.activeSelf
            && Mathf.Abs(go.transform.position.x - Game.MyCrocodile.transform.position.x) < 0.1f);

        Game.CurrentBirdModel.transform.position = Game.MyCrocodile.transform.position;
        // Two frames are needed before the status reads GameOver.
        Frame();
        Frame();

        Assert.Equal(GameStatus.GameOver, Game.Status);
        // Unlike a fall, a crocodile ending does not play the splash.
        Assert.False(Game.SplashWater.GetBool("play"));
        // Restarting has to hide the crocodile again.
        Game.RestartGame();
        Assert.False(Game.MyCrocodile.gameObject.activeSelf);
    }

    [Fact]
    public void IndicatorShowsWhileTheBirdIsAboveTheTop()
    {
        EnterGame();
        StartRound();
        // Holding the button for four seconds lifts the bird above the top edge; the camera's y is
        // then exactly 6.
        Input.SetMouseButton(true);
        Run(4);
        Input.SetMouseButton(false);
        Assert.True(Shown("BirdIndicator"));
        Assert.Equal(6, Camera.main.transform.position.y);

        FlyUntil(() => !Shown("BirdIndicator"), 10);
        Assert.Equal(GameStatus.PlayGame, Game.Status);
    }

    [Fact]
    public void GameOverShowsTheRoundAndCountsTheTotalUp()
    {
        EnterGame();
        // The 600 fish are added, and a second is run, before the round, so the total starts from
        // 600 on the game-over panel.
        Game.AddFish(600);
        Run(1);
        StartRound();
        EatAFish();
        while (Game.Status != GameStatus.GameOver)
            Frame();
        int score = Game.CurrentScore;

        Assert.Equal(score.ToString(), Text("ScoreText"));
        // The time must match 00:0 followed by a digit, so the round has to last under ten
        // seconds.
        Assert.Matches(@"^00:0\d$", Text("TimeText"));
        // On a first round the best score, the bird's best and Birds[0].Record all equal the
        // round's score.
        Assert.Equal(score.ToString(), Text("BestScoreText"));
        Assert.Equal(score.ToString(), Text("BestScoreCurrentBirdText"));
        Assert.Equal("1", Text("BirdCountCouldBuyText"));
        Assert.Equal(score, Game.Birds[0].Record);
        Assert.Equal("600", Text("AllFishCountText"));
        Assert.True(Shown("NewFishCount"));
        Assert.Equal(score.ToString(), Text("NewFishCountText"));
        // After one more second the total has counted up: a score of 7 gives
        // ConvertNumberToMoney(607).
        Run(1);
        Assert.Equal(MathUtil.ConvertNumberToMoney(600 + score), Text("AllFishCountText"));

        Hud.MenuButtonGameOverClicked();
        Assert.True(Shown("StartPanel"));
        Assert.False(Shown("GameOverPanel"));
        Assert.False(Game.CurrentBirdModel.gameObject.activeSelf);
    }

    [Fact]
    public void BeatingOnlyTheBirdsRecordNoticesAndSavesItButNotTheOverallOne()
    {
        EnterGame();
        StartRound();
        // Fish are eaten until the score reaches 12, or until the round stops being PlayGame.
        while (Game.CurrentScore < 12 && Game.Status == GameStatus.PlayGame)
            EatAFish();
        Game.CurrentBirdModel.transform.position = new Vector3(-1, -5);
        Run(1);
        int best = Game.HighScore;

        Game.FreeAllBirds();
        // All birds are freed so that bird 1 can be chosen; its first fish beats its empty record,
        // and the notification names "Pelican".
        Game.SelectNewBird(1);
        Hud.MenuButtonGameOverClicked();
        StartRound();
        EatAFish();
        Assert.Contains("Pelican", Hud.NotificationText.text);
        Game.CurrentBirdModel.transform.position = new Vector3(-1, -5);
        Run(1);

        // The second round scores below the overall best, so only bird 1's record moves and
        // HighScore and Birds[0].Record stay unchanged.
        Assert.True(Game.CurrentScore < best);
        Assert.Equal(best, Game.HighScore);
        Assert.Equal(Game.CurrentScore, Game.Birds[1].Record);
        Assert.Equal(best, Game.Birds[0].Record);
    }

    [Fact]
    public void PlayAgainStartsAFreshRound()
    {
        EnterGame();
        StartRound();
        Run(3);
        Assert.Equal(GameStatus.GameOver, Game.Status);

        // Playing again hides the game-over panel, and after the 1.5 second countdown the score
        // reads 0 both in the HUD and in CurrentScore.
        Game.ReadyAgainWrapper();
        Assert.False(Shown("GameOverPanel"));
        Run(1.5f);
        Assert.Equal(GameStatus.Ready, Game.Status);
        Assert.Equal("0", Text("ScoreHudText"));
        Tap();
        Assert.Equal(GameStatus.PlayGame, Game.Status);
        Assert.Equal(0, Game.CurrentScore);
    }

    [Fact]
    public void PauseFreezesTimeAndBackKeyPausesOrAsksToQuit()
    {
        EnterGame();
        StartRound();
        // Escape during play pauses with timeScale 0, so two seconds of running must not move the
        // bird.
        Escape();
        Assert.Equal(GameStatus.PauseGame, Game.Status);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("PauseMenuPanel"));
        Vector3 frozen = Game.CurrentBirdModel.transform.position;
        Run(2);
        Assert.Equal(frozen, Game.CurrentBirdModel.transform.position);

        // A second Escape while paused opens the quit prompt, and No closes it without leaving the
        // pause.
        Escape();
        Assert.True(Shown("QuitMessage"));
        Find<QuitMessage>().NoButtonPressed();
        Assert.False(Shown("QuitMessage"));

        Hud.ResumeButtonPauseClicked();
        Assert.Equal(GameStatus.PlayGame, Game.Status);
        Assert.Equal(1, Time.timeScale);

        Escape();
        // Reset and Menu from the pause both put timeScale back to 1; reset goes through the Ready
        // countdown again.
        Hud.ResetButtonPauseClicked();
        Assert.Equal(1, Time.timeScale);
        Run(1.5f);
        Assert.Equal(GameStatus.Ready, Game.Status);

        Tap();
        Escape();
        Hud.MenuButtonPauseClicked();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(GameStatus.StartMenu, Game.Status);

        Game.ReadyGameWrapper();
        Run(1.5f);
        Tap();
        // Here Escape comes after the round has run for three seconds rather than during a pause,
        // and Yes on the quit prompt sets Application.quitRequested.
        Run(3);
        Escape();
        Find<QuitMessage>().YesButtonPressed();
        Assert.True(Application.quitRequested);
    }
}
