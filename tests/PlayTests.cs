/*
 * Checks the play loop: planning a level on the home-screen tap, balls entering over time, hits
 * lowering a ball's number, splits and coin drops, bounces, coin pickup, and the craft's firing
 * and movement. Private planning state is read through BallsLoop. Balls are placed directly with
 * SpawnBall so a test can set their level and value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void TapOnTheHomeScreenPlansTheLevelOnce()
    {
        // A fresh install starts at level 1 with a difficulty base of 50.
        Assert.Equal(1, GameData.Instance.GameLevel);
        Assert.Equal(50, GameData.Instance.DifficultyBase);
        StartLevel();
        // These are the planned ball levels. BallsLevelScore holds a value of at least 1 for each
        // planned ball. processValue, the bar's full length, is the sum of level × value over the
        // plan.
        List<int> levels = BallsLoop;
        Assert.Equal(GameStates.GameStart, Game.currentStates);
        Assert.Equal(levels.Count, Game.BallsLevelScore.Count);
        Assert.Equal(2, levels[0]);
        Assert.All(Game.BallsLevelScore, score => Assert.True(score >= 1));
        Assert.Equal(levels.Select((level, i) => level * Game.BallsLevelScore[i]).Sum(), Game.processValue);
        // The coins planned for level 1 add up to GetCoinsCount(1).
        Assert.Equal(Game.GetCoinsCount(1), Game.CoinsLevelScore.Sum());

        // A second tap must neither plan again nor release another ball, so the plan keeps its
        // length and only one ball is out.
        Click("HomePageManager", "StartGame");
        Run(0.05f);
        Assert.Equal(levels.Count, BallsLoop.Count);
        Assert.Single(Balls);

        // Above 300 coins a target (from level 87) the top band pays the whole planned reward.
        foreach (int level in new[] { 87, 94 })
        {
            // Levels 87 and 94 both fall in the top band; each gets a fresh scene before its level
            // is set.
            Scene.Build();
            GameData.Instance.GameLevel = level;
            StartLevel();
            Assert.Equal(Game.GetCoinsCount(level), Game.CoinsLevelScore.Sum());
        }
    }

    [Fact]
    public void BallsEnterEveryFiveSecondsUntilAllPlannedAreOut()
    {
        StartLevel();
        Assert.Single(Balls);
        // No second ball appears before 5 s; by 5.1 s, that is 4.8 + 0.3, the second ball is out.
        Run(4.8f);
        Assert.Single(Balls);
        Run(0.3f);
        Assert.Equal(2, Balls.Count);
        for (int i = 0; i < 50 && !Game.stopGenerateBall; i++)
        {
            // Each round zeroes aliveBalls and waits one interval, until stopGenerateBall is set
            // or 50 rounds pass. The ball count must then equal the plan and stay there for 20 s
            // more.
            Game.aliveBalls = 0;
            Run(5.1f);
        }
        Assert.Equal(BallsLoop.Count, Balls.Count);
        Run(20);
        Assert.Equal(BallsLoop.Count, Balls.Count);
    }

    [Fact]
    public void HitLowersTheNumberAndCreditsTheScore()
    {
        // Each hit here takes 2 off a ball's number and adds 2 to playerScore: 12 becomes 10, and
        // the score goes 2, 4, 6.
        GameData.Instance.FirePower = 10;
        StartLevel();
        Ball small = SpawnBall(1, 12), big = SpawnBall(1, 2500), huge = SpawnBall(1, 200000);
        // Before any hit, 2500 shows as "2.5K". After a hit, 2498 shows with two decimals as
        // "2.50K", and 199998 as "200.00K".
        Assert.Equal("2.5K", big.score.text);
        Hit(small);
        Assert.Equal("10", small.score.text);
        Assert.Equal(2, Game.playerScore);
        Hit(big);
        Assert.Equal("2.50K", big.score.text);
        Assert.Equal(4, Game.playerScore);
        Assert.Equal("4", Text("TipsScore"));
        // The progress bar and its handle both show playerScore / processValue.
        Assert.Equal(4 / Game.processValue, Game.process.fillAmount);
        Assert.Equal(4 / Game.processValue, Game.process_Handle.value);
        Hit(huge);
        Assert.Equal("200.00K", huge.score.text);
        Assert.Equal(6, Game.playerScore);
    }

    [Fact]
    public void BallAtZeroSplitsInHalvesAndALevelOneBallPaysItsCoins()
    {
        GameData.Instance.FirePower = 1000;
        StartLevel();
        // A level-2 ball of 7 hit with FirePower 1000 reaches zero and the plane shakes. One frame
        // later the score holds the ball's 7, the explosion effect exists, and two level-1 halves
        // of 4 and 3 are out.
        Hit(SpawnBall(2, 7));
        Assert.True(Plane.Instance.isShake);
        Run(1f / 60);
        Assert.Equal(7, Game.playerScore);
        Assert.NotNull(Find("Explode_Effect_2(Clone)"));
        List<Ball> halves = Balls.Where(b => b.level == 1).ToList();
        Assert.Equal(new[] { 4, 3 }, halves.Select(b => b.value));

        // With the first planned coin value set to 7, the half of 4 drops two coins, 5 and 2, when
        // destroyed. The score gains the half's 4, so 7 + 4 = 11.
        Game.CoinsLevelScore[0] = 7;
        Hit(halves[0]);
        Run(1f / 60);
        Assert.Equal(new[] { 5, 2 }, Object.FindObjectsOfType<Gold>().Select(g => g.value));
        Assert.Equal(11, Game.playerScore);
    }

    [Fact]
    public void BallsBounceAtTheirLevelsHeightAndTurnAtTheWalls()
    {
        StartLevel();
        // These are the upward speeds after a floor bounce for levels 1 to 4; the horizontal speed
        // stays -1.2 until a wall turns it.
        float[] heights = { 5.5f, 6.2f, 6.9f, 7.4f };
        for (int level = 1; level <= 4; level++)
        {
            Ball ball = SpawnBall(level, 5);
            Collide(ball.gameObject, "Plane");
            Assert.Equal(new Vector2(-1.2f, heights[level - 1]), ball.GetComponent<Rigidbody2D>().velocity);
        }
        Ball turning = SpawnBall(1, 5);
        // After touching Left, the next floor bounce goes right at +1.2.
        Collide(turning.gameObject, "Left");
        Collide(turning.gameObject, "Plane");
        Assert.Equal(1.2f, turning.GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void CoinReachingTheCraftCreditsItsValueWithTheIncomeBonus()
    {
        // CoinsIncome 15 is expected to credit a coin of 10 as 12 in Coins and in both coin texts,
        // while the popup still shows $10.
        GameData.Instance.CoinsIncome = 15;
        Run(0.1f);
        GameObject coin = Spawn("Gold");
        coin.GetComponent<Gold>().value = 10;
        Run(1f / 60);
        Trigger(coin, Find("UFO"));
        Assert.Equal(12, GameData.Instance.Coins);
        Assert.Equal("12", Text("PlayerCoins"));
        Assert.Equal("12", Text("PlayerCoins1"));
        Assert.Equal("$10", Find("PopupScore(Clone)").transform.GetChild(0).GetComponent<Text>().text);
        // The coin object is gone after a second.
        Run(1);
        Assert.Null(Find("Gold(Clone)"));
    }

    [Fact]
    public void CraftFiresAtTheFireSpeedRateReusesBulletsAndFollowsThePointer()
    {
        // Fired builds a fresh scene with the given FireSpeed and counts the bullets that exist
        // 0.9 s after the start.
        int Fired(int fireSpeed)
        {
            Scene.Build();
            GameData.Instance.FireSpeed = fireSpeed;
            StartLevel();
            Run(0.9f);
            return Object.FindObjectsOfType<Bullet>().Length;
        }
        int slow = Fired(0), fast = Fired(10);
        // The ranges allow for frame timing, and FireSpeed 10 must fire more than FireSpeed 0.
        Assert.InRange(slow, 7, 10);
        Assert.InRange(fast, 13, 19);

        GameData.Instance.FirePower = 5;
        Scene.Build();
        StartLevel();
        Run(0.2f);
        Bullet first = Object.FindObjectsOfType<Bullet>()[0];
        // FirePower 5 gives a bullet a power of 1.5 and an upward speed of 10.
        Assert.Equal(1.5f, first.firePower);
        Assert.Equal(10, first.GetComponent<Rigidbody2D>().velocity.y);
        Run(0.9f);
        // Bullets live under BallPool. After 2 s more, at most one extra child exists, so spent
        // bullets are reused.
        int made = Find("BallPool").transform.childCount;
        Run(2);
        Assert.InRange(Find("BallPool").transform.childCount, made, made + 1);

        // Holding the pointer moves the craft's x to the pointer's x within one frame, while its y
        // stays at -4.
        Input.mouseButtonHeld = true;
        Input.mousePosition = new Vector3(2.5f, 9);
        Run(1f / 60);
        Assert.Equal(new Vector3(2.5f, -4), Find("UFO").transform.position);
    }
}
