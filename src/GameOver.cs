using UnityEngine;

/// <summary>
/// The game-over panel: back to the home screen, with or without doubling the coins.
/// </summary>
public class GameOver : MonoBehaviour
{
    public void GameOverByHand()
    {
        if (GameController.Instance.isGameOverClick)
        {
            return;
        }
        GameController.Instance.isGameOverClick = true;
        gameObject.SetActive(false);
        Time.timeScale = 1;
        GameController.Instance.ClearBallsAndCoins();
        GameController.Instance.GameOver_ResetData();
        GameController.Instance.UpdateUI();
        GameController.Instance.AddTipsScore();
        GameController.Instance.currentStates = GameStates.Home;
    }

    public void DoubleCoins()
    {
        SDKManager.Instance.isDeathCoinsDoubled = true;
        AdsManager.Instance.Play(() =>
        {
            SDKManager.Instance.isDeathCoinsDoubled = false;
            // The coins of this game were already added once as they were picked up.
            GameData.Instance.Coins += GameController.Instance.bonus;
            HomePageManager.Instance.playerCoins.text = GameData.Instance.Coins.ToString();
            HomePageManager.Instance.playerCoins1.text = GameData.Instance.Coins.ToString();
            GameOverByHand();
        });
    }
}
