/*
 * Follows a level to its end: a ball crashing into the craft, the revive offer and its ad, the
 * game-over screen with its continue and double-coins buttons, and a win once every ball is
 * cleared. Each test starts a level with StartLevel and delivers contacts with Trigger. It
 * advances frames with Run and presses buttons by sending their method names through Click.
 */
using UnityEngine;
using Xunit;

public class EndTests : GameTest
{
    [Fact]
    public void CrashWithAnAdLoadedOffersAReviveAndNoThanksOnlyOnceItAppears()
    {
        StartLevel();
        // After about two seconds the first ball is expected to be rotating.
        Run(2.1f);
        Ball ball = Balls[0];
        Assert.True(ball.isRotate);
        // The crash stops the ball's rotation at once; one frame later come the revive wait state
        // and a time scale of 0.
        Trigger(ball.gameObject, Find("UFO"));
        Assert.False(ball.isRotate);
        Run(1f / 60);
        Assert.Equal(GameStates.WaitingForRevive, Game.currentStates);
        Assert.Equal(0, Time.timeScale);
        // A NoThanks press this early is expected to do nothing, so ExtraLife is still there a
        // second later. Frames keep running at time scale 0, and after 2.5 s more a second press
        // closes the offer and shows GameOver.
        Click("ExtraLife", "NoThanks");
        Run(1);
        Assert.NotNull(Find("ExtraLife"));
        Run(2.5f);
        Click("ExtraLife", "NoThanks");
        Run(1);
        Assert.Null(Find("ExtraLife"));
        Assert.NotNull(Find("GameOver"));
        Assert.Equal("Level 1", Text("LevelText"));
    }

    [Fact]
    public void ReviveThroughTheAdResumesPlayAndASecondCrashEndsTheGame()
    {
        StartLevel();
        Ball ball = Balls[0];
        Trigger(ball.gameObject, Find("UFO"));
        Run(0.1f);
        // Reviving through the ad restores GameStart, a time scale of 1, the ball's rotation and
        // the craft. A second crash then skips the offer and goes straight to GameOver.
        Click("ExtraLife", "Revive");
        Run(0.05f);
        Assert.Equal(GameStates.GameStart, Game.currentStates);
        Assert.Equal(1, Time.timeScale);
        Assert.True(ball.isRotate);
        Assert.True(Game.ufo.enabled);
        Assert.Null(Find("ExtraLife"));

        Trigger(ball.gameObject, Find("UFO"));
        Run(0.1f);
        Assert.Equal(GameStates.GamePause, Game.currentStates);
        Assert.NotNull(Find("GameOver"));
    }

    [Fact]
    public void CrashWithoutAnAdShowsGameOverAndContinueResetsTheRun()
    {
        // Score starts at 50 so the test can see Continue reset it to 0.
        com.lali.main.Main.fill = false;
        GameData.Instance.Score = 50;
        StartLevel();
        Trigger(Balls[0].gameObject, Find("UFO"));
        Run(1);
        Assert.Equal(GameStates.GamePause, Game.currentStates);
        // GameOverLevelTips3 shows the level number, 1 here.
        Assert.Equal("1", Text("GameOverLevelTips3"));
        Assert.Equal(Vector3.one, Find("TipsToContinueNoAds").transform.localScale);

        Click("GameOver", "GameOverByHand");
        Run(1f / 60);
        Assert.Equal(GameStates.Home, Game.currentStates);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, GameData.Instance.Score);
        Assert.Equal(1, GameData.Instance.GameLevel);
        Assert.Empty(Balls);
        Assert.Null(Find("GameOver"));
    }

    [Fact]
    public void DoubleCoinsThroughTheAdAddsTheRunsCoinsAgain()
    {
        StartLevel();
        GameData.Instance.Coins = 100;
        // With isDeadedAgain set, the crash leads to GameOver showing the run's bonus of 30.
        // DoubleCoins then adds those 30 to the 100 already held, giving 130.
        Game.bonus = 30;
        Game.isDeadedAgain = true;
        Trigger(Balls[0].gameObject, Find("UFO"));
        Run(1);
        Assert.Equal("30", Text("GameOverRewardCoin"));
        Click("GameOver", "DoubleCoins");
        Run(0.05f);
        Assert.Equal(130, GameData.Instance.Coins);
        Assert.Equal("130", Text("PlayerCoins1"));
        Assert.Equal(GameStates.Home, Game.currentStates);
    }

    [Fact]
    public void ClearingEveryBallWinsAndNextLevelGoesHome()
    {
        // A high FirePower keeps the number of hits small; the loop gives up after 100 rounds.
        GameData.Instance.FirePower = 1000;
        StartLevel();
        // Each round hits every ball on the field, then waits 5.1 s, long enough for the next ball
        // to enter.
        for (int i = 0; i < 100 && Game.currentStates != GameStates.GameWin; i++)
        {
            foreach (Ball ball in Balls)
            {
                Hit(ball);
            }
            Run(5.1f);
        }
        Assert.Equal(GameStates.GameWin, Game.currentStates);
        Assert.Equal(Game.processValue, Game.playerScore);
        Assert.Equal((int)Game.playerScore, GameData.Instance.Score);
        // DifficultyBase goes from 50 to 60 after the first win, compared to three decimal places.
        Assert.Equal(60, GameData.Instance.DifficultyBase, 3);
        Assert.Equal("Level 1 Cleared!", Text("LevelCleared"));
        Run(1.1f);
        // No bullet is left in the scene after the win, and none is fired after NextLevel either.
        Assert.Empty(Object.FindObjectsOfType<Bullet>());

        Click("HomePageManager", "NextLevel");
        Run(0.05f);
        Assert.Equal(2, GameData.Instance.GameLevel);
        Assert.Equal(GameStates.Home, Game.currentStates);
        Assert.Null(Find("GameWin"));
        Assert.Empty(Balls);
        Run(1);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
    }
}
