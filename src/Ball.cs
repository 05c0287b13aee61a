/*
 * Runs one bouncing, numbered ball that bullets wear down. Start copies value into currentScore,
 * shows it on the child Text with K or M suffixes, and picks the horizontal speed from
 * ballDirection. Each floor bounce sets the velocity from a per-level height in GameData, and side
 * walls flip the horizontal speed. Each bullet hit subtracts its firePower, adds the drop to
 * GameController.playerScore and the progress bar, and at zero or below asks GameController to
 * split the ball once. Touching "UFO" ends the run and chooses between pausing and waiting for a
 * revive, based on whether a rewarded ad is loaded.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = System.Random;

public class Ball : MonoBehaviour
{
    /// <summary>
    /// Degrees turned per frame while isRotate is set; multiplied by ballDirection, so its sign
    /// sets the spin direction.
    /// </summary>
    private float rotationSpeed = 0.4f;

    private Rigidbody2D rig;
    private Animator ani;
    public Text score;
    //减少的分数
    public int reduceScore;
    /// <summary>
    /// Pre-hit score, truncated to int, paid out in full when the ball splits.
    /// </summary>
    public int tempReduceScore;
    /// <summary>
    /// A value of 1 gives forceX -1.2; any other value gives +1.2.
    /// </summary>
    public int ballDirection;
    //当前分数
    public float currentScore;
    //等级
    public int level;
    /// <summary>
    /// Horizontal speed written on each floor bounce; wall hits flip its sign.
    /// </summary>
    public float forceX;
    /// <summary>
    /// Starting score, copied into currentScore in Start.
    /// </summary>
    public int value;
    float startIntenal = 1.5f;
    public bool isRotate;

    private float timer;
    /// <summary>
    /// Makes the BallShake trigger fire only once until noNew clears it.
    /// </summary>
    bool newBullet;

    /// <summary>
    /// Set on the first hit that drops the score to zero or below, so SplitBalls runs once even if
    /// more bullets land.
    /// </summary>
    public bool isSplited;

    void Start()
    {
        ani = transform.GetComponent<Animator>();
        rig = transform.GetComponent<Rigidbody2D>();

        // Expects a Text component on the first child.
        score = transform.GetChild(0).GetComponent<Text>();
        reduceScore = 0;
        currentScore = value;
        // For example, 999 shows "999", 2500 shows "2.5K" and 1500000 shows "1.5M".
        if (currentScore < 1000)
        {
            score.text = currentScore.ToString();
        }
        else if (currentScore >= 1000 && currentScore < 1000000)
        {
            score.text = (currentScore / 1000) + "K";
        }
        else
        {
            score.text = (currentScore / 1000000) + "M";
        }

        if (ballDirection == 1)
        {
            forceX = -1.2f;
        }
        else
        {
            forceX = 1.2f;
        }
        Debug.Log("当前球的方向：" + ballDirection + " ForceX:" + forceX);
    }

    // Update is called once per frame
    void Update()
    {
        if (isRotate)
        {
            // Turns about the z axis once per frame, not scaled by frame time.
            this.transform.Rotate(new Vector3(0, 0, 1), rotationSpeed * ballDirection);
        }
    }

    //碰撞2D检测方法
    private void OnCollisionEnter2D(Collision2D col)
    {
        Debug.Log("Name:" + col.collider.name);
        // Matches by the colliding object's name, not by tag.
        if (col.collider.name == "Plane")
        {
            Debug.Log("Touch Plane");
            // A name matching none of these levels leaves the velocity to the physics engine.
            if (transform.name.Contains("BallLevel1"))
            {
                rig.velocity = new Vector2(forceX, GameData.Instance.HightLevel1.y);
                Debug.Log("1:" + rig.velocity);
            }
            else if (transform.name.Contains("BallLevel2"))
            {
                rig.velocity = new Vector2(forceX, GameData.Instance.HightLevel2.y);
                Debug.Log("2:" + rig.velocity);
            }
            else if (transform.name.Contains("BallLevel3"))
            {
                rig.velocity = new Vector2(forceX, GameData.Instance.HightLevel3.y);
                Debug.Log("3:" + rig.velocity);
            }
            else if (transform.name.Contains("BallLevel4"))
            {
                rig.velocity = new Vector2(forceX, GameData.Instance.HightLevel4.y);
                Debug.Log("4:" + rig.velocity);
            }
        }
        else if (col.collider.name == "Left" || col.collider.name == "Right")
        {
            Debug.Log("Change direction");
            // Changes only the speed used at the next floor bounce; the current velocity is
            // untouched.
            forceX *= -1;
        }
    }

    int i;
    //检测碰撞子弹
    private void OnTriggerEnter2D(Collider2D other)
    {
        //如果碰上的子弹
        if (other.CompareTag("Bullet"))
        {
            // Disabling the bullet at once keeps it from counting again.
            other.gameObject.SetActive(false);
            float power = other.GetComponent<Bullet>().firePower;
            if (!newBullet)
            {
                // noNew freezes the animator at speed 0, so it is restarted here.
                ani.speed = 1;
                ani.SetTrigger("BallShake");
                newBullet = true;
            }
            // K and M labels are rewritten only when the suffix is missing, so a label already
            // formatted with "f2" is kept as it is.
            if (currentScore < 1000)
            {
                score.text = currentScore.ToString();
            }
            else if (currentScore < 1000000 && currentScore >= 1000)
            {
                if (!score.text.Contains("K"))
                {
                    score.text = (currentScore / 1000) + "K";
                }
            }
            else if (currentScore >= 1000000)
            {
                if (!score.text.Contains("M"))
                {
                    score.text = (currentScore / 1000000) + "M";
                }
            }

            //计算剩余球的分数 - 减少的分数 && 子弹威力 < 球的当前分数 
            tempReduceScore = (int)currentScore;

            currentScore -= power;

            if (currentScore > 0)
            {
                // The points earned come from the label, not from the exact score: "2.5K" reads as
                // 2500, a power of 1.5 leaves 2498.5, reduceScore is 2500 - 2498 = 2, and the
                // label becomes "2.50K".
                if (score.text.Contains("K"))
                {
                    var currentNum = (int)(System.Convert.ToSingle(score.text.Replace("K", string.Empty)) * 1000);
                    Debug.Log(currentNum);
                    if (currentNum % 1 == 0)
                    {
                        reduceScore = currentNum - (int)currentScore;
                        score.text = (currentScore / 1000).ToString("f2") + "K";
                    }
                    else
                    {
                        reduceScore = currentNum - (int)(currentScore + 0.95f);
                        score.text = (System.Convert.ToInt32(currentScore + 0.95f) / 1000).ToString("f2") + "K";
                    }
                }
                else if (score.text.Contains("M"))
                {
                    var currentNum = (int)(System.Convert.ToSingle(score.text.Replace("M", string.Empty)) * 1000000);
                    if (currentNum % 1 == 0)
                    {
                        reduceScore = currentNum - (int)currentScore;
                        score.text = (currentScore / 1000000).ToString("f2") + "M";
                    }
                    else
                    {
                        reduceScore = currentNum - (int)(currentScore + 0.95f);
                        score.text = (System.Convert.ToInt32(currentScore + 0.95f) / 1000000).ToString("f2") + "M";
                    }
                }
                else
                {
                    // Trace: with the label "10" and a power of 1.5, the score is 8.5, reduceScore
                    // is 10 - (int)9.45 = 1, and the label is "9". The next hit leaves 7.0, a
                    // whole number, which gives 2 points and the label "7".
                    if (currentScore % 1 == 0f)
                    {
                        reduceScore = System.Convert.ToInt32(score.text) - (int)currentScore;
                        score.text = ((int)currentScore).ToString();
                    }
                    else
                    {
                        reduceScore = System.Convert.ToInt32(score.text) - (int)(currentScore + 0.95f);
                        score.text = System.Convert.ToInt32(currentScore + 0.95f).ToString();
                    }
                }
            }
            //将当前分数移除，直接创建新球
            else
            {
                // Later hits on a ball that has already split add nothing and skip the score
                // update below.
                if (isSplited) {return;}
                isSplited = true;
                // Splitting pays the whole pre-hit value.
                reduceScore = tempReduceScore;
                GameController.Instance.SplitBalls(gameObject);
                Debug.Log(transform.name + i++);
            }
            Debug.Log("reduceScore:" + reduceScore);
            // The value is reset after being added, so every hit contributes only its own drop.
            GameController.Instance.playerScore += reduceScore;
            reduceScore = 0;
            GameController.Instance.AddTipsScore();
            // The fill bar and the slider handle both get the same ratio of playerScore to
            // processValue.
            GameController.Instance.process.fillAmount = GameController.Instance.playerScore / GameController.Instance.processValue;
            GameController.Instance.process_Handle.value = GameController.Instance.playerScore / GameController.Instance.processValue;
        }
        if (other.name.Equals("UFO") && GameController.Instance.isGameOver == false)
        {
            // Set first so further UFO contacts are ignored.
            GameController.Instance.isGameOver = true;
            GameController.Instance.VibrateFunc();
            GameController.Instance.PauseBallsAndCoins();

            // Asks the Android plugin whether the rewarded ad is loaded; only a result of 1 counts
            // as loaded.
            AndroidJavaClass jc = new AndroidJavaClass("com.zenvitia.main.Main");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance");
            Debug.Log("SDKArgsEventHandle.Instance.rewardLoadedAd:" + SDKArgsEventHandle.Instance.rewardLoadedAd);
            //是否加载广告成功
            int loadedState = jo.Call<int>("isLoaded", SDKArgsEventHandle.Instance.rewardLoadedAd);
            Debug.Log(GetType() + " 判断广告是否可以播放 isloaded " + loadedState);
            // Without a loaded ad, no revive is offered.
            if (loadedState != 1)
            {
                GameController.Instance.isDeadedAgain = true;
            }

            //游戏结束
            if (GameController.Instance.isDeadedAgain)
            {
                GameController.Instance.currentStates = GameStates.GamePause;
                GameController.Instance.stateChanegd = true;
            }
            //生成复活
            else
            {
                GameController.Instance.currentStates = GameStates.WaitingForRevive;
                GameController.Instance.stateChanegd = true;
            }
            // The flag is set whichever state was picked, so while it stays set the next UFO
            // contact goes straight to GamePause.
            GameController.Instance.isDeadedAgain = true;
        }
    }

    /// <summary>
    /// Switches the body to dynamic, applies an impulse of dir times 1.5 and starts the spin.
    /// </summary>
    public void RotateSelf(Vector2 dir)
    {
        Debug.Log("Rotation Start");
        isRotate = true;
        rig.bodyType = RigidbodyType2D.Dynamic;
        rig.AddForce(dir * 1.5f, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Clears the animator's "open" flag, then finishes after one frame.
    /// </summary>
    IEnumerator ShakeClose()
    {
        ani.SetBool("open", false);
        yield return null;
    }

    /// <summary>
    /// Re-arms the shake for the next hit and freezes the animation until that hit sets the speed
    /// back to 1.
    /// </summary>
    public void noNew()
    {
        newBullet = false;
        ani.speed = 0;
    }
}
