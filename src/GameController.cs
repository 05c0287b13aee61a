/*
 * Runs one level of a ball-splitting game as a state machine keyed on currentStates, with Update
 * doing the work of each state. Each pause, revive and win state does its setup once per raised
 * stateChanegd and then clears the flag. Entering WaitingStart builds a level plan once: ball
 * levels in BallsLoop, a value for each in BallsLevelScore, and one coin value per level-1 piece
 * in CoinsLevelScore. GameStart then spawns the planned balls in order through index, at a pace
 * set by playerScore against the level target and by aliveBalls. SplitBalls is the public entry
 * for a hit ball: it splits the ball into two lower-level balls, or at level 1 drops coins through
 * coinsIndex and raises the win once spawning has stopped and aliveBalls is zero. The reset
 * methods clear the plan and counters so WaitingStart can build the next one.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so any script can reach the controller through the type once Awake has
    /// run; a second instance would replace the first.
    /// </summary>
    public static GameController Instance;

    //场景中的Ufo控制器
    public UFOController ufo;

    /// <summary>
    /// Indexed by a spawn slot from Random.Range(0, 4), so it needs at least four entries; slots 0
    /// and 1 are one side, 2 and 3 the other.
    /// </summary>
    public List<Transform> ballStartPosition = new List<Transform>();
    /// <summary>
    /// Matched by slot with ballStartPosition; only the x of each entry is used, as the end of the
    /// spawn tween.
    /// </summary>
    public List<Transform> ballEndPosition = new List<Transform>();
    //难度因子相关设计

    private List<GameObject> ballPrefabs = new List<GameObject>();


    /// <summary>
    /// Level of each planned ball in spawn order. Entry 0 is the level-2 ball added before
    /// GetBallsList, and DisruptOrder shuffles only from index 1 on.
    /// </summary>
    private List<int> BallsLoop = new List<int>();


    /// <summary>
    /// Value of each planned ball, parallel to BallsLoop by index, so entry i belongs to the ball
    /// of level BallsLoop[i].
    /// </summary>
    public List<int> BallsLevelScore = new List<int>();


    /// <summary>
    /// One coin value for each level-1 piece the level can produce, sorted ascending and read in
    /// order through coinsIndex.
    /// </summary>
    public List<int> CoinsLevelScore = new List<int>();

    /// <summary>
    /// Parent of every spawned ball and coin; the clear, pause and resume methods scan its children
    /// by tag.
    /// </summary>
    public GameObject ballPool;

    /// <summary>
    /// While false, the spawn timer stops counting and keeps its value, so spawning resumes where
    /// it left off.
    /// </summary>
    public bool isCount = true;


    /// <summary>
    /// Starts the level at the planned number of level-1 pieces and drops by one for each level-1
    /// ball destroyed.
    /// </summary>
    public int targetValue = -1;

    /// <summary>
    /// Base strength of the upward impulse given to split balls and coins.
    /// </summary>
    private float impulsePower = 3;

    public Text levelTips1;
    public Text levelTips2;

    public Text tipsScore;

    public Text gameOver_LevelTips1;
    public Text gameOver_LevelTips2;
    public Text gameOver_LevelTips3;
    public Text gameOver_LevelTips4;

    public Text TestBug;
    public Transform goldEnd_Pos;

    public Image process;
    public Scrollbar process_Handle;

    /// <summary>
    /// Read by Update each frame to pick the branch to run; other code sets it together with
    /// stateChanegd.
    /// </summary>
    public GameStates currentStates;

    //通关分数
    public float currentLevelScroe;
    /// <summary>
    /// Sum of value times level over all planned balls, worked out once when the plan is built.
    /// </summary>
    public float processValue;

    public int currentChooseCar;
    public int currentChooseSkin;

    /// <summary>
    /// Raised together with a state change; the state's setup in Update runs once and then clears
    /// it.
    /// </summary>
    public bool stateChanegd;
    /// <summary>
    /// Seconds counted toward the next spawn; set back to 0 whenever a timed spawn happens.
    /// </summary>
    private float timer;
    //整数倍
    private int multiple;
    /// <summary>
    /// Set once the level plan is built, so re-entering WaitingStart returns early until a reset
    /// clears it.
    /// </summary>
    public bool firstInit;
    public bool isFirstClick;

    public int defaultInsertAds;
    public int getInsertAds;
    public bool isLastestNumer;

    //当前已经获取分数 
    public float playerScore;

    /// <summary>
    /// Balls in play: +1 per spawn, +2 per split, and −1 when SplitBalls removes a ball.
    /// </summary>
    public int aliveBalls;
    /// <summary>
    /// Lets the first planned ball spawn at once, without waiting for the timer.
    /// </summary>
    private bool isFirstBall;
    /// <summary>
    /// Next entry of BallsLoop and BallsLevelScore to spawn; GenerateBalls advances it.
    /// </summary>
    private int index;
    /// <summary>
    /// Next entry of CoinsLevelScore to pay out. Each coin object raises it, and GenerateGolds
    /// steps it back so each drop uses up exactly one entry.
    /// </summary>
    private int coinsIndex;

    /// <summary>
    /// Set once index reaches the end of the plan. With aliveBalls at zero, it makes the next
    /// level-1 kill a win.
    /// </summary>
    public bool stopGenerateBall;
    public bool moneyChanged;
    public bool isPause;

    public bool isWin;

    public int OfflineCoins;

    public bool isCarLocked = true;

    public float gamePauseTime;

    public bool isGameOver;
    public int bonus;

    public bool isDeadedAgain;
    public bool noThanks;

    public bool isGameOverClick;

    public int carIndex;
    public bool isCarChanged;

    public Vector3 shakedpos;


    public Action<int> OnPageChanged;

    public bool openCar;
    public bool openSkins;

    private void Awake()
    {
        // Awake runs before any Start, so Start methods elsewhere already see Instance.
        Instance = this;
    }

    /// <summary>
    /// Parent for explosion effects made in SplitBalls; found by tag in Start.
    /// </summary>
    private GameObject effect_Parent;

    // Start is called before the first frame update
    void Start()
    {
        currentStates = GameStates.Home;




        ballPool = GameObject.FindGameObjectWithTag("BallPool");
        // Load order matters: ballPrefabs[level - 1] is the prefab for ball levels 1 to 4.
        ballPrefabs.Add(Resources.Load<GameObject>("Prefabs/BallLevel1"));
        ballPrefabs.Add(Resources.Load<GameObject>("Prefabs/BallLevel2"));
        ballPrefabs.Add(Resources.Load<GameObject>("Prefabs/BallLevel3"));
        ballPrefabs.Add(Resources.Load<GameObject>("Prefabs/BallLevel4"));

        effect_Parent = GameObject.FindGameObjectWithTag("Explode_Effect");

        playerScore = 0;
        levelTips1.text = GameData.Instance.GameLevel.ToString();
        levelTips2.text = (GameData.Instance.GameLevel + 1).ToString();

        tipsScore.text = GameData.Instance.Score.ToString();

        process.fillAmount = 0;
        process_Handle.value = 0;

        // Stays −1 until WaitingStart sets it from the planned count.
        targetValue = -1;

    }

    /// <summary>
    /// When true, VibrateFunc returns without vibrating.
    /// </summary>
    public bool noVibrate;

    // Update is called once per frame
    void Update()
    {
        if (currentStates == GameStates.Home)
        {

        }
        else if (currentStates == GameStates.WaitingStart)
        {
            // Setup runs only on the frame the state change is flagged; later frames in
            // WaitingStart do nothing.
            if (stateChanegd)
            {
                // Returns without clearing stateChanegd, so a plan that is already built is never
                // rebuilt or added to.
                if (firstInit)
                {
                    return;
                }
                firstInit = true;

                stateChanegd = false;
                int currentLevle = GameData.Instance.GameLevel;

                // Count is in level-1 pieces: a level-n ball splits into 2^(n−1) of them, so a
                // level-2 ball counts as 2 and a level-4 ball as 8.
                int maxCount = LevelBallsCount(currentLevle);

                targetValue = maxCount;

                currentLevelScroe = CalculateScore(currentLevle);

                Debug.Log("当前关卡游戏过关分数:" + currentLevelScroe);
                // The fixed first ball is level 2, so it takes 2 pieces; its share of the target,
                // level × 2 (value level times ball level 2), comes off the score on the next
                // lines.
                int subCount = maxCount - 2;
                BallsLoop.Add(2);
                currentLevelScroe -= (currentLevle * 2);

                Debug.Log("当前分数需要分配小球数量以及分配分数：" + subCount + " " + currentLevelScroe);

                // Fills BallsLoop with level 4, 3, 2 and 1 balls until the remaining pieces or
                // score run out.
                GetBallsList(subCount, (int)currentLevelScroe);

                // Must run before DistributionScores, which gives each value by position in the
                // shuffled order.
                DisruptOrder(BallsLoop);

                Debug.Log("当前关卡小球的数量：" + BallsLoop.Count);

                string levels = "当前关卡小球的级别为:";

                for (int i = 0; i < BallsLoop.Count; i++)
                {
                    levels += " " + BallsLoop[i];
                }

                Debug.Log(levels);

                // Works in the same value-times-level units as GetBallsList, so the whole target
                // is shared across the plan.
                DistributionScores(currentLevle, BallsLevelScore, BallsLoop, currentLevelScroe);

                string scores = "当前关卡小球的分数:";

                for (int i = 0; i < BallsLevelScore.Count; i++)
                {
                    scores += " " + BallsLevelScore[i];
                    // Values and levels pair by index here, so this sum depends on both lists
                    // keeping the same order.
                    processValue += BallsLevelScore[i] * BallsLoop[i];
                }

                Debug.Log(scores);

                Debug.Log("ProcessValue:" + processValue);



                // Coin total grows about 8% per level from 20 at level 1 (level 2 gives 22, level
                // 3 gives 24).
                float goldsCount = GetCoinsCount(currentLevle);

                Debug.Log("当前关卡应该给予的金币奖励数量:" + goldsCount);


                // maxCount is passed as the ball count because each level-1 piece destroyed pays
                // out one CoinsLevelScore entry.
                GetCoinsLevelScore((int)goldsCount, maxCount);

                string coinsScore = "当前关卡金币数值:";

                for (int i = 0; i < CoinsLevelScore.Count; i++)
                {
                    coinsScore += " " + CoinsLevelScore[i];
                }
                Debug.Log(coinsScore);


                // UFO setup happens before the state moves on, so GameStart begins with the plan
                // and the UFO both ready.
                ufo.Init();

                currentStates = GameStates.GameStart;
            }

        }
        else if (currentStates == GameStates.GameStart)
        {
            // Once the whole plan has spawned, nothing more in this state runs; the win then comes
            // from SplitBalls.
            if (stopGenerateBall)
            {
                return;
            }

            // The first ball spawns at once in a random slot, using plan entry 0.
            if (!isFirstBall)
            {
                isFirstBall = true;

                Debug.Log("生成首个球!");

                index = 0;
                GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);

                Debug.Log("当前是否可以计时：" + isCount + " 当前时间:" + timer + " 当前百分比:" + (playerScore / currentLevelScroe));
            }

            if (isCount)
            {
                timer += Time.deltaTime;
            }

            // Pacing by progress: up to 25% spawns every 5 s while at most 3 balls are alive, up
            // to 50% every 4.5 s with at most 4, up to 75% every 4 s with at most 5, and beyond
            // that every 3.5 s with no cap. For example, 30 of 100 is 0.3, the second band.
            if ((playerScore / currentLevelScroe) <= 0.25f)
            {
                if (aliveBalls > 3)
                {
                    isCount = false;
                }
                else
                {
                    isCount = true;
                }

                if (timer >= 5)
                {
                    timer = 0;
                    Debug.Log("一级阶段生成球！");
                    GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);
                }
            }
            else if ((playerScore / currentLevelScroe) > 0.25f && (playerScore / currentLevelScroe) <= 0.5f)
            {
                if (aliveBalls > 4)
                {
                    isCount = false;
                }
                else
                {
                    isCount = true;
                }

                if (timer >= 4.5f)
                {
                    timer = 0;
                    Debug.Log("二级阶段生成球！");
                    GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);
                }
            }
            else if ((playerScore / currentLevelScroe) > 0.5f && (playerScore / currentLevelScroe) <= 0.75f)
            {
                if (aliveBalls > 5)
                {
                    isCount = false;
                }
                else
                {
                    isCount = true;
                }
                if (timer >= 4)
                {
                    timer = 0;
                    Debug.Log("三级阶段生成球！");
                    GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);
                }
            }
            else if ((playerScore / currentLevelScroe) > 0.75f)
            {
                // In the last band the timer always runs, so balls keep coming whatever aliveBalls
                // is.
                isCount = true;
                if (timer >= 3.5f)
                {
                    timer = 0;
                    Debug.Log("四级阶段生成球！");
                    GenerateBalls(UnityEngine.Random.Range(0, 4), BallsLoop[index], BallsLevelScore[index]);
                }
            }


            // Checked after this frame's spawns, so once the last entry is used no later frame
            // reads past the end of the plan.
            if (index == BallsLevelScore.Count)
            {
                stopGenerateBall = true;
                Debug.Log("停止生成小球！");
            }



        }
        else if (currentStates == GameStates.GamePause)
        {
            if (stateChanegd)
            {
                // Time.timeScale 0 freezes scaled time, and the pause UI is handled in the
                // coroutine started below.
                Time.timeScale = 0;
                stateChanegd = false;
                isCount = false;
                ufo.enabled = false;

                HomePageManager.Instance.level_Text.text = "Level " + GameData.Instance.GameLevel;

                //调用Java获取广告信息
                AndroidJavaClass jc = new AndroidJavaClass("com.zenvitia.main.Main");
                // Asks a Java singleton, through Unity's Android bridge, for an int load state for
                // the rewardLoadedAd argument; the UI branch below depends on it.
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance");

                int loadedState = jo.Call<int>("isLoaded",SDKArgsEventHandle.Instance.rewardLoadedAd);
                Debug.Log(GetType()+ " 判断广告是否可以播放 isloaded " + loadedState);


                // A state of 1 fills the tips for that case and doubles totalGold; any other value
                // fills the alternate tips.
                if (loadedState == 1)
                {
                    hasAdsWhenGameOver = true;
                    gameOver_LevelTips1.text = GameData.Instance.GameLevel.ToString();
                    gameOver_LevelTips2.text = (GameData.Instance.GameLevel + 1).ToString();

                    totalGold *= 2;

                    // Bonus is shown short: 2500 becomes "2.50K" and 2,500,000 becomes "2.50M".
                    if (bonus < 1000)
                    {
                        HomePageManager.Instance.gameOver_RewardCoin.text = bonus.ToString();
                    }
                    else if (bonus >= 1000 && bonus < 100000)
                    {
                        HomePageManager.Instance.gameOver_RewardCoin.text = (bonus / 1000f).ToString("f2") + "K";
                    }
                    else if (bonus >= 100000)
                    {
                        HomePageManager.Instance.gameOver_RewardCoin.text = (bonus / 1000000f).ToString("f2") + "M";
                    }

                    // A zero-length DOScale hides the prompt at once; the coroutine below is then
                    // left to show it.
                    HomePageManager.Instance.gameOver_TipsToContinue.transform.DOScale(0, 0);
                }
                else
                {
                    gameOver_LevelTips3.text = GameData.Instance.GameLevel.ToString();
                    gameOver_LevelTips4.text = (GameData.Instance.GameLevel + 1).ToString();
                    HomePageManager.Instance.gameOver_TipsToContinue_NoAds.transform.DOScale(0, 0);
                }
                // Hands the load state to the coroutine so it can drive whichever variant was set
                // up above.
                StartCoroutine(HomePageManager.Instance.GameOverAction(loadedState));

            }
        }
        else if (currentStates == GameStates.WaitingForRevive)
        {
            if (stateChanegd)
            {
                // Every tween in this branch uses SetUpdate(true), because with timeScale 0 scaled
                // tweens would not move.
                Time.timeScale = 0;

                ufo.enabled = false;

                stateChanegd = false;

                //按钮的初始化
                HomePageManager.Instance.extraLife.GetComponent<Image>().DOFade(0, 0).SetUpdate(true);
                // Puts the info panel at y 12.7 so the DOMoveY below can drop it to 0 over 0.8 s.
                HomePageManager.Instance.extraLife_Info.transform.position = new Vector3(HomePageManager.Instance.extraLife_Info.transform.position.x, 12.7f, HomePageManager.Instance.extraLife_Info.transform.position.z);
                HomePageManager.Instance.noThanks.transform.DOScale(0, 0).SetUpdate(true);

                HomePageManager.Instance.extraLife.SetActive(true);
                ExtraLife.Instance.isStart = false;

                //开始渐变动画  外框出现          UI文字从上往下掉        透明度0-1一个淡入淡出的效果
                HomePageManager.Instance.extraLife.GetComponent<Image>().DOFade(1, 0.8f).SetUpdate(true);
                // Fades the frame in and drops the panel over the same 0.8 s.
                HomePageManager.Instance.extraLife_Info.transform.DOMoveY(0, 0.8f).SetUpdate(true);

                //协程处理在2.5s后执行 NoThanks的UI元素出现 并播放动画
                StartCoroutine(internalTime());

            }
        }
        else if (currentStates == GameStates.GameWin)
        {
            if (stateChanegd)
            {
                Debug.Log("GameWin");

                //难度因子增加20%
                GameData.Instance.DifficultyBase *= 1.2f;

                // Cleared before the score is added, so the win is counted once per state change.
                stateChanegd = false;
                //调用弹出提示 数据进行统计
                GameData.Instance.Score += (int)playerScore;

                HomePageManager.Instance.gameWin_LevelCleared.text = "Level " + GameData.Instance.GameLevel + " Cleared!";

                HomePageManager.Instance.gameWin_TipsToContinue.transform.DOScale(0, 0);

                // DifficultyBase was raised 20% above; the compounding (10 → 12 → 14.4) feeds
                // CalculateScore when the next level is planned.
                StartCoroutine(HomePageManager.Instance.WinTweenAction());
            }
        }
        else if (currentStates == GameStates.WatchingAds)
        {

        }
    }

    /// <summary>
    /// Waits on realtimeSinceStartup because timeScale is 0 during revive, so scaled waits would
    /// never end.
    /// </summary>
    IEnumerator internalTime()
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 2.5f)
        {
            yield return null;
        }
        // noThanks is set when the 0.4 s scale-up ends, as the 0.2 s bounce back starts.
        HomePageManager.Instance.noThanks.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.4f).SetUpdate(true).OnComplete(() =>
           {
               HomePageManager.Instance.noThanks.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetUpdate(true);
               noThanks = true;
           });   //按钮的动画效果 1.2倍数放大   然后回弹 消耗时间0.4s + 0.2s
    }

    /// <summary>
    /// 参数startPos从左往右0,1,2,3 ballsLevel1,2,3,4 当前球级别 当前球分数
    /// 左边 0 1  右边 2 3
    /// </summary>
    private void GenerateBalls(int startPos, int ballsLevel, int value)
    {
        // Advances the plan cursor first, so the next spawn reads the next entry.
        index++;

        aliveBalls++;

        // ballsLevel is 1 to 4 and picks the prefab at ballsLevel − 1.
        GameObject go = Instantiate(ballPrefabs[ballsLevel - 1], ballStartPosition[startPos].position, Quaternion.identity, ballPool.transform);

        go.GetComponent<Ball>().level = ballsLevel;
        go.GetComponent<Ball>().value = value;

        // Slots 0 and 1 get direction −1 and slots 2 and 3 get +1. The tween below slides the ball
        // linearly in x to its slot's end over 2 s, then hands it to Ball.RotateSelf.
        if (startPos == 0 || startPos == 1)
        {
            go.GetComponent<Ball>().ballDirection = -1;
        }
        else
        {
            go.GetComponent<Ball>().ballDirection = 1;
        }

        if (startPos == 0 || startPos == 1)
        {
            Debug.Log("Power Right");
            go.transform.DOMoveX(ballEndPosition[startPos].position.x, 2f).SetEase(Ease.Linear).OnComplete(
                () =>
                {
                    go.GetComponent<Ball>().RotateSelf(Vector2.right);
                });
        }
        else
        {
            Debug.Log("Power Left");
            go.transform.DOMoveX(ballEndPosition[startPos].position.x, 2f).SetEase(Ease.Linear).OnComplete(
                () =>
                {
                    go.GetComponent<Ball>().RotateSelf(Vector2.left);
                });
        }
    }

    /// <summary>
    /// Called with a hit ball. A level-1 ball is removed and pays coins. A higher ball becomes two
    /// balls one level lower whose values add up to its own. Either way an explosion effect for its
    /// level plays and the camera shakes.
    /// </summary>
    public void SplitBalls(GameObject go)
    {
        Ball ball = go.GetComponent<Ball>();
        // The effect prefab is picked by the ball's level before any change; it stays inactive
        // until the ball has been handled.
        GameObject splosion = Instantiate(Resources.Load<GameObject>("Effect/Explode_Effect_" + ball.level),
            ball.transform.position, Quaternion.identity, effect_Parent.transform);

        splosion.SetActive(false);

        // Only level-1 balls end a chain, so only this branch can find the last ball gone and
        // raise the win.
        if (ball.level == 1)
        {
            aliveBalls--;

            splosion.SetActive(true);

            targetValue--;

            ball.level--;

            // Pays the next coin entry; GenerateGolds leaves coinsIndex one step ahead however
            // many coins it makes.
            GenerateGolds(go, CoinsLevelScore[coinsIndex]);

            Destroy(go);

            // The level is won once every planned target has spawned and none is left alive.
            if (stopGenerateBall && aliveBalls == 0)
            {
                isWin = true;
                currentStates = GameStates.GameWin;
                stateChanegd = true;
            }
        }
        else
        {
            // Children get the level below, e.g. a level-3 ball makes two level-2 balls.
            ball.level--;

            int originScore = ball.value;

            int leftScore = 0;
            int rightScore = 0;

            // Odd values give the extra point to the left child: 7 splits into 4 and 3, and 8 into
            // 4 and 4.
            if (originScore % 2 == 1)
            {
                leftScore = originScore / 2 + 1;
                rightScore = originScore / 2;

                Debug.Log("leftNumber:" + leftScore + " rightNumber:" + rightScore);
            }
            else
            {
                leftScore = originScore / 2;
                rightScore = originScore / 2;

                Debug.Log("leftNumber:" + leftScore + " rightNumber:" + rightScore);
            }

            // Children are made from go's position before Destroy, which in Unity takes effect at
            // the end of the frame.
            GenerateSplitBalls(go, ball.level, leftScore, rightScore);

            Destroy(go);

            splosion.SetActive(true);

            // With the +2 in GenerateSplitBalls, a split leaves one more ball alive overall.
            aliveBalls--;
        }

        //镜头抖动一下
        Plane.Instance.currentShakeAmount = 5;
        Plane.Instance.isShake = true;
    }

    /// <summary>
    /// Makes both children at the parent's position and throws them apart: left up-left with
    /// impulse (−0.5, 1) × 3 and right up-right with (0.5, 1) × 3.
    /// </summary>
    private void GenerateSplitBalls(GameObject parent, int level, int leftScore, int rightScore)
    {
        aliveBalls += 2;

        GameObject leftGo = Instantiate(ballPrefabs[level - 1], parent.transform.position, Quaternion.identity, ballPool.transform);
        GameObject rightGo = Instantiate(ballPrefabs[level - 1], parent.transform.position, Quaternion.identity, ballPool.transform);

        Ball leftBall = leftGo.GetComponent<Ball>();
        leftBall.level = level;
        leftBall.ballDirection = 1;
        leftBall.value = leftScore;
        Ball rightBall = rightGo.GetComponent<Ball>();
        rightBall.level = level;
        rightBall.ballDirection = -1;
        rightBall.value = rightScore;

        // Set to Dynamic because Unity applies AddForce only to dynamic bodies.
        leftGo.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

        leftBall.isRotate = true;
        leftGo.GetComponent<Rigidbody2D>().AddForce(new Vector2(-0.5f, 1f) * impulsePower, ForceMode2D.Impulse);


        rightGo.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

        rightBall.isRotate = true;
        rightBall.GetComponent<Rigidbody2D>().AddForce(new Vector2(0.5f, 1f) * impulsePower, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Turns one coin value into coin objects. An exact denomination gives a single coin; any other
    /// value is broken down greedily from the largest denomination below it. For example, 17 has no
    /// match, so the first pass sets startIndex to 3 (the 10), and the greedy pass yields 10, 5 and
    /// 2.
    /// </summary>
    private void GenerateGolds(GameObject parent, int goldCount)
    {
        int[] result = new int[] { 1, 2, 5, 10, 50, 100, 150, 200, 250, 300 };

        int startIndex = 0;

        bool isFirst = false;
        Debug.Log("生成金币value:" + goldCount);

        // The sprite is set on this loaded prefab before each Instantiate, so each copy carries
        // its denomination's image.
        GameObject go = Resources.Load<GameObject>("Prefabs/Gold");

        for (int i = 0; i < result.Length; i++)
        {
            if (result[i] == goldCount)
            {
                go.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Golds/coin_" + i);
                InstantiateGolds(go, parent, goldCount);
                goldCount -= result[i];
                break;
            }
            else if (goldCount - result[i] < 0 && !isFirst)
            {
                // First denomination above goldCount: the one just before it is the largest that
                // fits.
                startIndex = i - 1;
                isFirst = true;
            }
            else if (goldCount - 300 > 0)
            {
                // Above 300 no denomination is larger, so the breakdown starts from 300.
                startIndex = result.Length - 1;
            }
        }

        Debug.Log("金币剩余:" + goldCount);

        // Reached after an exact match, or at once for a value of 0 or less.
        if (goldCount <= 0)
        {
            return;
        }

        List<int> goldCounts = new List<int>();

        Debug.Log("当前index" + startIndex);

        // Moves down a denomination whenever the next one would overshoot and stops at exactly
        // zero; for 17 the sequence is 10, 5, 2.
        while (true)
        {
            if (goldCount - result[startIndex] < 0)
            {
                startIndex--;
            }
            else if (goldCount - result[startIndex] >= 0)
            {
                goldCounts.Add(result[startIndex]);

                goldCount -= result[startIndex];

                if (goldCount == 0)
                {
                    break;
                }
            }
        }

        Debug.Log("得到生成金币的数量：" + goldCounts.Count);

        for (int i = 0; i < goldCounts.Count; i++)
        {
            Debug.Log("得到生成金币的值:" + goldCounts[i]);
        }

        for (int j = 0; j < goldCounts.Count; j++)
        {
            int index = ToCoinIndex(goldCounts[j]);

            Debug.Log("index:" + index);

            go.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Golds/coin_" + index);

            InstantiateGolds(go, parent, goldCounts[j]);

            // Each InstantiateGolds raises coinsIndex. Stepping back on all but the last coin
            // makes one drop use up one entry.
            if (j != goldCounts.Count - 1)
            {
                coinsIndex--;
            }

        }

        goldCounts.Clear();
    }

    /// <summary>
    /// Gives a denomination's position in GenerateGolds' table, which is also the coin sprite
    /// number; any other value gives 0.
    /// </summary>
    private int ToCoinIndex(int number)
    {
        int index = 0;

        if (number == 1)
        {
            index = 0;
        }
        else if (number == 2)
        {
            index = 1;
        }
        else if (number == 5)
        {
            index = 2;
        }
        else if (number == 10)
        {
            index = 3;
        }
        else if (number == 50)
        {
            index = 4;
        }
        else if (number == 100)
        {
            index = 5;
        }
        else if (number == 150)
        {
            index = 6;
        }
        else if (number == 200)
        {
            index = 7;
        }
        else if (number == 250)
        {
            index = 8;
        }
        else if (number == 300)
        {
            index = 9;
        }

        return index;
    }

    private void InstantiateGolds(GameObject gold, GameObject parent, int goldCount)
    {
        GameObject go = Instantiate(gold, parent.transform.position, Quaternion.identity, ballPool.transform);

        // Random.Range(0, 2) with ints returns 0 or 1, so each coin goes left or right with equal
        // odds and gets a 1.05 to 1.5 force scale.
        int leftOrRight = UnityEngine.Random.Range(0, 2);

        float forceScale = UnityEngine.Random.Range(1.05f, 1.5f);

        if (leftOrRight == 0)
        {
            go.GetComponent<Rigidbody2D>().AddForce(new Vector2(-0.4f, 1f) * impulsePower * forceScale, ForceMode2D.Impulse);
        }
        else
        {
            go.GetComponent<Rigidbody2D>().AddForce(new Vector2(0.4f, 1f) * impulsePower * forceScale, ForceMode2D.Impulse);
        }

        go.GetComponent<Gold>().value = goldCount;

        // Counts every coin made; GenerateGolds takes back the extras.
        coinsIndex++;

    }

    /// <summary>
    /// Shows the stored score plus this level's playerScore; once isGameOver is set, the label is
    /// left as it is.
    /// </summary>
    public void AddTipsScore()
    {
        if (!isGameOver)
        {
            tipsScore.text = (GameData.Instance.Score + (int)playerScore).ToString();
        }
    }

    /// <summary>
    /// 根据难度系数决定当前关卡球的数量
    /// </summary>
    /// <param name="level">当前关卡数</param>
    private int LevelBallsCount(int level)
    {
        // Level brackets: 1–10 give 20 pieces, 11–30 give 30, and so on up to 80 above 210; level
        // 45 gives 40.
        if (level <= 10)
        {
            return 20;
        }
        else if (level > 10 && level <= 30)
        {
            return 30;
        }
        else if (level > 30 && level <= 60)
        {
            return 40;
        }
        else if (level > 60 && level <= 100)
        {
            return 50;
        }
        else if (level > 100 && level <= 150)
        {
            return 60;
        }
        else if (level > 150 && level <= 210)
        {
            return 70;
        }
        else if (level > 210)
        {
            return 80;
        }
        return level;
    }

    /// <summary>
    /// 计算当前关卡游戏过关分数
    /// 游戏过关分数 ---计划
    /// 开火速度*伤害*0.1*当前等级 整数倍  1000力量:Level1 20----4000力量:Level1 800
    /// 游戏过关分数 ---计划
    /// 基础伤害  开火速度*伤害 + 难度系数 1000力量  1020
    /// </summary>
    /// <param name="level">当前关卡</param>
    /// <returns></returns>
    private float CalculateScore(int level)
    {
        // Floor: fire speed × power plus DifficultyBase × 1.2, cut to an int. With speed × power
        // 100 and base 10, this is 112.
        float difficultValue = (int)(GameData.Instance.UpgradeLevel_FireSpeed * GameData.Instance.UpgradeLevel_FirePower + GameData.Instance.DifficultyBase * 1.2f);

        // Scales with level: speed × power × 0.1 × (0.5 + level/2). With 100 at level 30, this is
        // 155.
        float plan = (int)((GameData.Instance.UpgradeLevel_FireSpeed * GameData.Instance.UpgradeLevel_FirePower) * 0.1f * (0.5f + level * 0.5f));
        //难度系数

        float result = 0;

        // The plan wins only if it is at least 50 and not below the floor. Otherwise the floor is
        // used, e.g. 112 at level 1 (plan 10) but 155 at level 30.
        if (plan < 50)
        {
            Debug.Log("执行难度系数算法");
            result = difficultValue;
        }
        else
        {
            Debug.Log("执行计划算法");
            result = plan;
        }


        if (plan < difficultValue)
        {
            Debug.Log("执行计划算法 但是计划算法不合理 所以实际值为难度系数算法");
            result = difficultValue;
            return result;
        }

        return result;
    }

    /// <summary>
    /// 确定50%当前总分数以上设置一级球为两倍，三级球为4倍，四级球为三倍
    /// 大于0
    /// </summary>
    /// <param name="count"></param>
    /// <param name="score">总分</param>
    private void GetBallsList(int count, int score)
    {
        // Each step buys a ball with pieces and score: level 4 costs 8 pieces and 32, level 3
        // costs 4 and 12, level 2 costs 2 and 4. Count 18 with score 100 gives 4, 3, 2, 1, 2, 1.
        while (true)
        {
            if (count - 8 > 0 && score - 32 > 0)
            {
                score -= 32;
                count -= 8;
                BallsLoop.Add(4);
            }

            if (count - 4 > 0 && score - 12 > 0)
            {
                score -= 12;
                count -= 4;
                BallsLoop.Add(3);
            }

            if (count - 2 > 0 && score - 4 > 0)
            {
                score -= 4;
                count -= 2;
                BallsLoop.Add(2);
            }

            // Only this step may use up the count exactly, and a failure here ends the loop; every
            // pass takes pieces or breaks, so it terminates.
            if (count - 1 >= 0 && score - 1 >= 0)
            {
                score -= 1;
                count -= 1;
                BallsLoop.Add(1);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// 打乱集合顺序
    /// </summary>
    /// <returns></returns>
    private void DisruptOrder(List<int> list)
    {
        // Swaps each position from 1 on with a random one in [1, Count−2]. With Count 2, Next(1,
        // 1) returns 1, so nothing moves.
        System.Random random = new System.Random();

        int randomIndex = 1;

        int temp = 0;

        //必然产生10分球的餐球
        for (int i = 1; i < list.Count; i++)
        {
            //提高索引 在1至count-1的范围内
            //确保不会产生十分球的局面
            randomIndex = random.Next(1, list.Count - 1);

            if (randomIndex != i)
            {
                temp = list[i];
                list[i] = list[randomIndex];
                list[randomIndex] = temp;
            }
        }

        // Where two level-3 entries sit side by side before the last slot, the second is swapped
        // with the one after it to split the pair.
        for (int i = 1; i < list.Count; i++)
        {
            if (list[i] == 3 && i < list.Count - 1)
            {
                if (list[i + 1] == 3 && (i + 1) < list.Count - 1)
                {
                    int secondTemp = list[i + 1];
                    list[i + 1] = list[i + 2];
                    list[i + 2] = secondTemp;
                }
                else if (list[i + 1] == 8 && (i + 1) == list.Count - 1)
                {
                    int thirdTemp = list[i];
                    list[i] = list[i - 1];
                    list[i - 1] = thirdTemp;
                }
            }
        }

        // Same pair split for adjacent level-2 entries; a 2 just before a level-4 entry in the
        // last slot swaps places with its predecessor.
        for (int i = 1; i < list.Count; i++)
        {
            if (list[i] == 2 && i < list.Count - 1)
            {
                if (list[i + 1] == 2 && (i + 1) < list.Count - 1)
                {
                    int secondTemp = list[i + 1];
                    list[i + 1] = list[i + 2];
                    list[i + 2] = secondTemp;
                }
                else if (list[i + 1] == 4 && (i + 1) == list.Count - 1)
                {
                    int thirdTemp = list[i];
                    list[i] = list[i - 1];
                    list[i - 1] = thirdTemp;
                }
            }
        }

        for (int i = 1; i < list.Count; i++)
        {
            if (list[i] == 0)
            {
                temp = list[i];

                list[i] = list[list.Count - 1];

                list[list.Count - 1] = temp;

                break;
            }
        }

    }

    /// <summary>
    /// 用林林总总的级别小球分数之和接近目标分数
    /// 最简单的分配
    /// </summary>
    /// <param name="ballsLevelScore"></param>
    /// <param name="ballsLoop"></param>
    /// <param name="score"></param>
    private void DistributionScores(int level, List<int> ballsLevelScore, List<int> ballsLoop, float score)
    {
        //首先间小球打满才能分配应该得的价值
        //根据当前已设置的级别哥数和计算出来的数量相乘，保证已经开始超过60%
        //一级球
        if (level == 1)
        {
            // The first ball's base value is the level number, or 2 at level 1; the rest get 1, 2,
            // 4 or 8 by ball level, the minimums GetBallsList charged for.
            ballsLevelScore.Add(2);
        }
        else
        {
            ballsLevelScore.Add(level);
        }

        for (int i = 1; i < ballsLoop.Count; i++)
        {
            if (ballsLoop[i] == 1)
            {
                ballsLevelScore.Add(1);
            }
            else if (ballsLoop[i] == 2)
            {
                ballsLevelScore.Add(2);
            }
            else if (ballsLoop[i] == 3)
            {
                ballsLevelScore.Add(4);
            }
            else if (ballsLoop[i] == 4)
            {
                ballsLevelScore.Add(8);
            }
        }

        int rationalScore = 0;

        for (int i = 0; i < ballsLevelScore.Count; i++)
        {
            rationalScore += ballsLevelScore[i] * BallsLoop[i];
        }

        Debug.Log("小球合理分裂最低值:" + rationalScore);

        // Leftover target in value-times-level units, still to be shared out.
        int leftScore = (int)score - rationalScore;

        Debug.Log("剩余分裂值：" + leftScore);

        // A small leftover all goes to the first level-1 ball found from index 0.
        if (leftScore <= ballsLoop.Count)
        {
            for (int i = 0; i < ballsLoop.Count; i++)
            {
                if (ballsLoop[i] == 1)
                {
                    BallsLevelScore[i] += leftScore;
                    Debug.Log("增加下标：" + i);
                    break;
                }
            }
        }
        else
        {
            // Passes from index 1 add value at a cost of value times level: level 1 takes 4 (or
            // the final remainder), level 2 takes +3 for 6, level 3 +2 for 6, level 4 +1 for 4.
            // Example [2, 1, 3] with 20 left: index 2 gains 2, and index 1 gains 4, 4, 4 and then
            // 2.
            while (true)
            {
                for (int i = 1; i < ballsLoop.Count; i++)
                {
                    //一级球加到4
                    if (ballsLoop[i] == 1)
                    {
                        if (leftScore - 4 > 0)
                        {
                            BallsLevelScore[i] += 4;
                            leftScore -= 4;
                        }
                        else
                        {
                            BallsLevelScore[i] += leftScore;
                            leftScore = 0;
                        }
                    }
                    //二级球加到8
                    else if (ballsLoop[i] == 2)
                    {
                        if (leftScore - 6 > 0)
                        {
                            BallsLevelScore[i] += 3;
                            leftScore -= 6;
                        }
                    }
                    //三级球加到16
                    else if (ballsLoop[i] == 3)
                    {
                        if (leftScore - 6 > 0)
                        {
                            BallsLevelScore[i] += 2;
                            leftScore -= 6;
                        }
                    }
                    //四级球加到32
                    else if (ballsLoop[i] == 4)
                    {
                        if (leftScore - 4 > 0)
                        {
                            BallsLevelScore[i] += 1;
                            leftScore -= 4;
                        }
                    }
                }

                // Passes repeat until the leftover is exactly zero; only a level-1 entry absorbs
                // the last part.
                if (leftScore == 0)
                {
                    break;
                }
            }

        }




    }

    /// <summary>
    /// 首先生成数量
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public float GetCoinsCount(int level)
    {
        if (level == 1)
        {
            return 20;
        }

        // Rounds 1.08 × the previous level's total, recursing once per level down to 1.
        return (int)(1.08f * GetCoinsCount(level - 1) + 0.5f);
    }

    /// <summary>
    /// 本着合理的价值
    /// </summary>
    /// <param name="coins"></param>
    /// <param name="ballCount"></param>
    private void GetCoinsLevelScore(int coins, int ballCount)
    {
        int[] result = new int[] { 1, 2, 5, 10, 50, 100, 150, 200, 250, 300 };

        Debug.Log("一级球数量:" + ballCount + " 金币总值：" + coins);

        List<int> list = new List<int>();

        // The band sets the base coin for every entry, e.g. 22 coins over 20 pieces is band 0,
        // base 1.
        int multiple = GetMultiple(coins, ballCount);

        int score = 0;

        Debug.Log("金币的基数为:" + result[multiple]);

        for (int i = 0; i < ballCount; i++)
        {
            list.Add(result[multiple]);
            score += result[multiple];
        }

        // The leftover is paid out by raising entries to the next denomination, one gap at a time.
        // The top band has no next denomination, so its gap is an even share of the leftover.
        int leftCoinCount = coins - score;

        // Example: 22 coins, 20 pieces, base 1: the leftover is 2 and the gap is 2 − 1 = 1.
        int gap = multiple + 1 < result.Length ? result[multiple + 1] - result[multiple] : (leftCoinCount + ballCount - 1) / ballCount;

        Debug.Log("当前已经添加金币数量：" + score + " 剩余金币数量：" + leftCoinCount + " " + gap);

        if (leftCoinCount > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Raises entries in order until less than one gap is left, which goes to the next
                // entry. The 22-coin case ends with eighteen 1s and two 2s.
                if (leftCoinCount - gap < 0)
                {
                    list[i] += leftCoinCount;
                    break;
                }
                else
                {
                    list[i] += gap;
                    leftCoinCount -= gap;

                    if (leftCoinCount <= 0)
                    {
                        break;
                    }
                }
            }

            // Sorting puts the small entries first, so the early level-1 kills pay the least.
            list.Sort();
        }

        // Replaces the list object; the reset methods clear whichever list is current.
        CoinsLevelScore = list;
    }

    /// <summary>
    /// 更新UI信息
    /// </summary>
    public void UpdateUI()
    {

        levelTips1.text = GameData.Instance.GameLevel.ToString();
        levelTips2.text = (GameData.Instance.GameLevel + 1).ToString();
    }

    /// <summary>
    /// Clears the plan and counters for the next level but keeps GameData Score, bonus and
    /// totalGold; currentStates and stateChanegd are left alone.
    /// </summary>
    public void GameWin_ResetData()
    {
        BallsLoop.Clear();
        BallsLevelScore.Clear();
        CoinsLevelScore.Clear();

        moneyChanged = true;

        process.fillAmount = 0;
        process_Handle.value = 0;
        processValue = 0;

        // Clearing firstInit and isFirstBall lets WaitingStart build a new plan and GameStart
        // spawn its first ball at once.
        firstInit = false;
        stopGenerateBall = false;

        index = 0;
        coinsIndex = 0;
        aliveBalls = 0;
        playerScore = 0;
        gamePauseTime = 0;

        timer = 0;
        isWin = false;

        isCount = true;
        isFirstBall = false;

        isGameOver = false;
        isFirstClick = false;
        isGameOverClick = false;
    }

    /// <summary>
    /// Same reset as after a win, but also zeroes the stored Score, bonus, totalGold and
    /// isDeadedAgain.
    /// </summary>
    public void GameOver_ResetData()
    {
        BallsLoop.Clear();
        BallsLevelScore.Clear();
        CoinsLevelScore.Clear();

        moneyChanged = true;

        process.fillAmount = 0;
        process_Handle.value = 0;
        processValue = 0;

        firstInit = false;
        stopGenerateBall = false;

        index = 0;
        coinsIndex = 0;
        aliveBalls = 0;
        playerScore = 0;
        gamePauseTime = 0;
        bonus = 0;

        timer = 0;
        isWin = false;

        isCount = true;
        isFirstBall = false;

        isGameOver = false;

        GameData.Instance.Score = 0;
        isFirstClick = false;

        isDeadedAgain = false;

        totalGold = 0;

        isGameOverClick = false;
    }

    /// <summary>
    /// Destroy in Unity is deferred to the end of the frame, so children stay in place while the
    /// loops walk them by index.
    /// </summary>
    public void ClearBallsAndCoins()
    {
        GameObject ballPool = GameObject.FindGameObjectWithTag("BallPool");

        for (int i = 0; i < ballPool.transform.childCount; i++)
        {
            if (ballPool.transform.GetChild(i).gameObject.CompareTag("Ball"))
            {
                Destroy(ballPool.transform.GetChild(i).gameObject);
            }

        }

        for (int i = 0; i < ballPool.transform.childCount; i++)
        {
            if (ballPool.transform.GetChild(i).gameObject.CompareTag("Gold"))
            {
                Destroy(ballPool.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Balls stop by clearing isRotate; coins freeze by taking their Rigidbody2D out of the
    /// simulation.
    /// </summary>
    public void PauseBallsAndCoins()
    {
        GameObject ballPool = GameObject.FindGameObjectWithTag("BallPool");

        for (int i = 0; i < ballPool.transform.childCount; i++)
        {
            if (ballPool.transform.GetChild(i).gameObject.CompareTag("Ball"))
            {
                ballPool.transform.GetChild(i).GetComponent<Ball>().isRotate = false;
            }

        }

        for (int i = 0; i < ballPool.transform.childCount; i++)
        {
            if (ballPool.transform.GetChild(i).gameObject.CompareTag("Gold"))
            {
                ballPool.transform.GetChild(i).GetComponent<Rigidbody2D>().simulated = false;
            }
        }
    }

    /// <summary>
    /// Undoes PauseBallsAndCoins: balls rotate again and coins rejoin the simulation.
    /// </summary>
    public void ResumeBallsAndCoins()
    {
        GameObject ballPool = GameObject.FindGameObjectWithTag("BallPool");
        for (int i = 0; i < ballPool.transform.childCount; i++)
        {
            if (ballPool.transform.GetChild(i).gameObject.CompareTag("Ball"))
            {
                ballPool.transform.GetChild(i).GetComponent<Ball>().isRotate = true;
            }

        }

        for (int i = 0; i < ballPool.transform.childCount; i++)
        {
            if (ballPool.transform.GetChild(i).gameObject.CompareTag("Gold"))
            {
                ballPool.transform.GetChild(i).GetComponent<Rigidbody2D>().simulated = true;
            }
        }
    }

    /// <summary>
    /// 获取当前倍增数
    /// </summary>
    /// <param name="coins"></param>
    /// <param name="minCount"></param>
    /// <returns></returns>
    private int GetMultiple(int coins, int minCount)
    {
        // Chooses the denomination band for coins per target: band 0 for 1x to under 2x the count,
        // up to band 9 for 300x and above.
        int result = 0;
        // A coin total below minCount fits no range and keeps band 0.
        if (coins >= minCount && coins < minCount * 2)
        {
            result = 0;
        }
        else if (coins >= minCount * 2 && coins < minCount * 5)
        {
            result = 1;
        }
        else if (coins >= minCount * 5 && coins < minCount * 10)
        {
            result = 2;
        }
        else if (coins >= minCount * 10 && coins < minCount * 50)
        {
            result = 3;
        }
        else if (coins >= minCount * 50 && coins < minCount * 100)
        {
            result = 4;
        }
        else if (coins >= minCount * 100 && coins < minCount * 150)
        {
            result = 5;
        }
        else if (coins >= minCount * 150 && coins < minCount * 200)
        {
            result = 6;
        }
        else if (coins >= minCount * 200 && coins < minCount * 250)
        {
            result = 7;
        }
        else if (coins >= minCount * 250 && coins < minCount * 300)
        {
            result = 8;
        }
        else if (coins >= minCount * 300)
        {
            result = 9;
        }
        return result;
    }

    /// <summary>
    /// Vibrates the handheld device unless noVibrate is set.
    /// </summary>
    public void VibrateFunc()
    {
        if (!noVibrate)
        {
            Debug.Log("震动");
            Handheld.Vibrate();
        }
        
    }
    /// <summary>
    /// Set in the pause branch when the load check returns 1.
    /// </summary>
    public bool hasAdsWhenGameOver;
    /// <summary>
    /// Doubled in the pause branch when the load check returns 1; only GameOver_ResetData zeroes
    /// it.
    /// </summary>
    public float totalGold;
}
