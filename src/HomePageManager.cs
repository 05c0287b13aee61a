using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home screen and the end-of-game panels: coins, offline income, car, and the win, game-over
/// and revive transitions.
/// </summary>
public class HomePageManager : MonoBehaviour
{
    public static HomePageManager Instance;

    public GameObject change_bg;
    public GameObject skins;
    public GameObject UFO;
    public GameObject gameOver;
    public GameObject gameWin;
    public GameObject extraLife;
    public GameObject extraLife_Info;
    public GameObject noThanks;
    public GameObject gameOver_TipsToContinue;
    public GameObject gameOver_TipsToContinue_NoAds;
    public GameObject gameWin_TipsToContinue;

    public Text playerCoins;
    public Text playerCoins1;
    public Text level_Text;
    public Text gameOver_RewardCoin;
    public Text gameWin_LevelCleared;

    void Awake()
    {
        Instance = this;
        // First launch has no saved level. This must run before GameController.Start plans the
        // level, since level 0 would make GetCoinsCount recurse forever.
        if (GameData.Instance.GameLevel == 0)
        {
            GameData.Instance.GameLevel = 1;
            GameData.Instance.UpgradeLevel_FireSpeed = 1;
            GameData.Instance.UpgradeLevel_FirePower = 1;
            GameData.Instance.DifficultyBase = 50;
        }
    }

    void Start()
    {
        gameLogin();
        // "Car" is written by the change-car path in AdsManager.Play and by BuyCar.
        GameController.Instance.carIndex = PlayerPrefs.GetInt("Car");
        UFO.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Cars/" + GameController.Instance.carIndex);
    }

    /// <summary>
    /// The home screen's tap. isFirstClick stops a second tap from restarting the level plan.
    /// </summary>
    public void StartGame()
    {
        if (GameController.Instance.currentStates != GameStates.Home || GameController.Instance.isFirstClick)
        {
            return;
        }
        GameController.Instance.isFirstClick = true;
        GameController.Instance.currentStates = GameStates.WaitingStart;
        GameController.Instance.stateChanegd = true;
    }

    /// <summary>
    /// The win screen's continue. Play runs the action at once when no ad is loaded.
    /// </summary>
    public void NextLevel()
    {
        SDKManager.Instance.isLevelPass = true;
        AdsManager.Instance.Play(() =>
        {
            SDKManager.Instance.isLevelPass = false;
            gameWin.SetActive(false);
            GameData.Instance.GameLevel += 1;
            GameController.Instance.GameWin_ResetData();
            GameController.Instance.ClearBallsAndCoins();
            GameController.Instance.UpdateUI();
            GameController.Instance.currentStates = GameStates.Home;
        });
    }

    /// <summary>
    /// Shows the coins and works out the offline income: whole minutes away times OfflineIncome.
    /// The first login earns nothing.
    /// </summary>
    public void gameLogin()
    {
        playerCoins.text = GameData.Instance.Coins.ToString();
        playerCoins1.text = GameData.Instance.Coins.ToString();
        string lastLogin = PlayerPrefs.GetString("LoginTime");
        if (lastLogin != string.Empty)
        {
            int minutes = (int)new TimeSpan(DateTime.Now.Ticks - long.Parse(lastLogin)).TotalMinutes;
            GameController.Instance.OfflineCoins = (int)(minutes * GameData.Instance.OfflineIncome);
        }
        // Stored as ticks so that reading it back does not depend on the device's date format.
        PlayerPrefs.SetString("LoginTime", DateTime.Now.Ticks.ToString());
    }

    public void Offline_Collect_Double(int multiple)
    {
        GameData.Instance.Coins += GameController.Instance.OfflineCoins * multiple;
        GameController.Instance.OfflineCoins = 0;
        playerCoins.text = GameData.Instance.Coins.ToString();
        playerCoins1.text = GameData.Instance.Coins.ToString();
    }

    /// <summary>
    /// Unlocks the chosen car without an ad and puts it on the craft.
    /// </summary>
    public void BuyCar()
    {
        GameData.Instance.BuyCar = 1;
        GameController.Instance.isCarLocked = false;
        PlayerPrefs.SetInt("Car", GameController.Instance.carIndex);
        UFO.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Cars/" + GameController.Instance.carIndex);
    }

    /// <summary>
    /// Shows the game-over panel, then pops in the prompt of the layout in use: loadedState 1 is
    /// the ad layout. Waits in real time because timeScale is 0 here.
    /// </summary>
    public IEnumerator GameOverAction(int loadedState)
    {
        return PopIn(gameOver, loadedState == 1 ? gameOver_TipsToContinue : gameOver_TipsToContinue_NoAds);
    }

    public IEnumerator WinTweenAction()
    {
        return PopIn(gameWin, gameWin_TipsToContinue);
    }

    /// <summary>
    /// Shows the panel, then pops its prompt in from scale 0, where GameController snapped it.
    /// </summary>
    IEnumerator PopIn(GameObject panel, GameObject tips)
    {
        panel.SetActive(true);
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 0.5f)
        {
            yield return null;
        }
        tips.transform.DOScale(1, 0.4f).SetUpdate(true);
    }

    /// <summary>
    /// Fades the revive panel out, then opens the game-over screen through GamePause.
    /// </summary>
    public IEnumerator FromExtraLifeToGameOver()
    {
        extraLife.GetComponent<Image>().DOFade(0, 0.5f).SetUpdate(true);
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 0.5f)
        {
            yield return null;
        }
        extraLife.SetActive(false);
        GameController.Instance.noThanks = false;
        GameController.Instance.currentStates = GameStates.GamePause;
        GameController.Instance.stateChanegd = true;
    }

    /// <summary>
    /// Clears isBackGame about a second of real time after the back-to-game fallback in
    /// AdsManager.Play set it.
    /// </summary>
    public IEnumerator DelayBackGame()
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 1f)
        {
            yield return null;
        }
        SDKManager.Instance.isBackGame = false;
    }
}
