using UnityEngine;

/// <summary>
/// The revive panel. isStart is cleared by GameController each time the panel shows, and set
/// when one of its buttons acts, so each showing acts once.
/// </summary>
public class ExtraLife : MonoBehaviour
{
    public static ExtraLife Instance;
    public bool isStart;

    // Runs when the panel is first activated, before GameController sets isStart.
    void Awake()
    {
        Instance = this;
    }

    public void Revive()
    {
        if (isStart)
        {
            return;
        }
        isStart = true;
        SDKManager.Instance.isRevive = true;
        AdsManager.Instance.Play(() =>
        {
            SDKManager.Instance.isRevive = false;
            gameObject.SetActive(false);
            Time.timeScale = 1;
            GameController.Instance.isGameOver = false;
            GameController.Instance.noThanks = false;
            GameController.Instance.ufo.enabled = true;
            GameController.Instance.ResumeBallsAndCoins();
            GameController.Instance.currentStates = GameStates.GameStart;
        });
    }

    public void NoThanks()
    {
        // noThanks turns true only after the button has finished popping in.
        if (!GameController.Instance.noThanks || isStart)
        {
            return;
        }
        isStart = true;
        // Started on HomePageManager, because a coroutine on this panel stops when it hides.
        HomePageManager.Instance.StartCoroutine(HomePageManager.Instance.FromExtraLifeToGameOver());
    }
}
