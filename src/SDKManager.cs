using UnityEngine;

/// <summary>
/// Holds the flags that tell AdsManager.Play which reward an ad is for, and shows the
/// back-to-game ad when the app returns from the background.
/// </summary>
public class SDKManager : MonoBehaviour
{
    public static SDKManager Instance;

    public bool isBackGame;
    public bool isUnlockBg;
    public bool isUnlockCar;
    public bool isOfflineRewardsDoubled;
    public bool isRevive;
    public bool isDeathCoinsDoubled;
    public bool isChangeCar;
    public bool isLevelPass;

    void Awake()
    {
        Instance = this;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            return;
        }
        // isBackGame means the pause came from an ad this game showed, so no ad is shown again.
        if (isBackGame)
        {
            isBackGame = false;
        }
        else
        {
            AdsManager.Instance.Play(HomePageManager.Instance.gameLogin);
        }
    }
}
