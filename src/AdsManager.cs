/*
 * Drives rewarded and interstitial ads through an Android Java bridge, and fetches an interstitial
 * count from an HTTP endpoint when the component starts. Start launches that request as a
 * coroutine and then initializes the SDK, so the count may arrive after the SDK is ready. Play and
 * PlayInsert ask the Java singleton whether the ad ID held by SDKArgsEventHandle is loaded. If it
 * is, they show the ad, store the callback in videoAction and set SDKManager.isBackGame. If it is
 * not, the rewarded path checks SDKManager flags in a fixed order and then requests the next ad,
 * while the interstitial path only requests the next ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using DG.Tweening;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has awakened.
    /// </summary>
    public static AdsManager Instance;
    /// <summary>
    /// Set only when an ad is actually shown; a failed load leaves the previous callback in place.
    /// </summary>
    public System.Action videoAction;
    //官方CID与APPID
    public string cidAndroid = "YOUR_ANDROID_CID";
    /// <summary>
    /// cidAndroid and appIdAndroid are both sent to unityInit, and cidAndroid alone is also passed
    /// to every showLoadedAd and loadNextAd call.
    /// </summary>
    public string appIdAndroid = "YOUR_ANDROID_APP_ID";
    public string cidIOS = "YOUR_IOS_CID";
    public string appidIOS = "YOUR_IOS_APP_ID";

    /// <summary>
    /// The name "__Internal" makes these entry points resolve against the app binary itself, which
    /// is how native iOS plugin functions are linked.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "getInstance")]
    private static extern void getInstance(string userId, string cid);

    [DllImport("__Internal", EntryPoint = "adShow")]

    private static extern void adShow(int type,string userId);

    [DllImport("__Internal", EntryPoint = "loadNextAd")]
    public static extern void loadNextAd(int type,string cid, string lastPass);
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The coroutine only starts here, so InitAdSDK on the next lines runs before the HTTP
        // response comes back.
        StartCoroutine(GetInsertAdsInternal());
        Debug.Log("请求广告渠道号：" + cidAndroid + "  " + appIdAndroid);
        InitAdSDK();

    }
    /// <summary>
    /// Strips the dots from the bundle identifier and appends a suffix; for example,
    /// "com.example.game" becomes "comexamplegame_Android".
    /// </summary>
    public static string gameId
    {
        get
        {
            string txt = Application.identifier.Replace(".", string.Empty);
            return txt + "_Android";
        }
    }

    private void InitAdSDK()
    {
        Debug.Log("init");
        // The current Android Activity is read from UnityPlayer and handed to the SDK along with
        // the IDs.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass java = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject instance = java.CallStatic<AndroidJavaObject>("getInstance");
        instance.Call("unityInit", activity, cidAndroid, appIdAndroid,string.Empty, "1.0");  //1.0为测试广告 2.0为正常广告
    }
    //奖励广告
    public void Play(System.Action action)
    {
        Debug.Log("Show Reward Ads");
        AndroidJavaClass java = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject instance = java.CallStatic<AndroidJavaObject>("getInstance");
        Debug.Log("loaded:" + SDKArgsEventHandle.Instance.rewardLoadedAd);
        Debug.Log("判断缓冲接口");
        // The Java call returns an int, and only the value 1 counts as loaded; any other value
        // takes the fallback branch.
        int loadedState = instance.Call<int>("isLoaded",SDKArgsEventHandle.Instance.rewardLoadedAd);
        Debug.Log("isloaded " + loadedState);
        if(loadedState==1)
        {
            instance.Call("showLoadedAd", cidAndroid, SDKArgsEventHandle.Instance.rewardLoadedAd);
            this.videoAction = action;
            SDKManager.Instance.isBackGame = true;
        }else
        {
            Debug.Log("广告加载失败");
            // This is an else-if chain, so only the first flag that is true is handled and
            // cleared, and any later flags that are also true stay set. The order is background
            // unlock, car unlock, offline double, revive, death-coin double, car change, level
            // pass, then returning to the game.
            if (SDKManager.Instance.isUnlockBg)
            {
                Debug.Log("广告加载失败 关闭切换皮肤UI");
                SDKManager.Instance.isUnlockBg = false;
                GameController.Instance.openSkins = false;
                // Moves the panel to y = -12 over 0.25 seconds using a DOTween tween.
                HomePageManager.Instance.change_bg.transform.DOMoveY(-12f, 0.25f);
            }
            else if (SDKManager.Instance.isUnlockCar)
            {
                Debug.Log("广告加载失败 直接购买小车");
                SDKManager.Instance.isUnlockCar = false;
                HomePageManager.Instance.BuyCar();
            }
            else if (SDKManager.Instance.isOfflineRewardsDoubled)
            {
                Debug.Log("广告加载失败 正常积分");
                SDKManager.Instance.isOfflineRewardsDoubled = false;
                HomePageManager.Instance.Offline_Collect_Double(1);
            }
            else if (SDKManager.Instance.isRevive)
            {
                Debug.Log("广告加载失败 复活失败");
                SDKManager.Instance.isRevive = false;
                StartCoroutine(HomePageManager.Instance.FromExtraLifeToGameOver());
            }
            else if (SDKManager.Instance.isDeathCoinsDoubled)
            {
                Debug.Log("广告加载失败 未获得双倍金币奖励");
                SDKManager.Instance.isDeathCoinsDoubled = false;
                HomePageManager.Instance.gameOver.GetComponent<GameOver>().GameOverByHand();
            }
            else if (SDKManager.Instance.isChangeCar)
            {
                Debug.Log("切换小车 播放广告");
                // Saves carIndex and loads its sprite from Resources/Textures/Cars/<index>, so the
                // car change still applies without an ad. The isChangeCar flag is cleared only
                // after the sprite has loaded.
                PlayerPrefs.SetInt("Car", GameController.Instance.carIndex);
                HomePageManager.Instance.UFO.transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Cars/" + GameController.Instance.carIndex);
                SDKManager.Instance.isChangeCar = false;
                HomePageManager.Instance.skins.transform.DOMoveY(-12f, 0.25f);
            }
            else if (SDKManager.Instance.isLevelPass)
            {
                Debug.Log("通过关卡播放广告 但是广告没有缓冲好 直接下一关");
                // This branch is the only fallback that invokes the callback, so the action passed
                // to Play must be non-null when isLevelPass is set.
                action();
                SDKManager.Instance.isLevelPass = false;
            }
            else if (!SDKManager.Instance.isBackGame)
            {
                Debug.Log("返回游戏 奖励广告播放失败");
                HomePageManager.Instance.gameLogin();
                // isBackGame is set before DelayBackGame starts, so a second failure will not
                // enter this branch again.
                SDKManager.Instance.isBackGame = true;
                StartCoroutine(HomePageManager.Instance.DelayBackGame());
            }
        
            // Runs after every fallback, including when no flag was set, and requests the next ad
            // of type 3. PlayInsert requests type 1 instead.
            LoadNextAd(3);
        }
    }
    //插屏广告
    public void PlayInsert(System.Action action)
    {
        Debug.Log("Show Insert Ads");
        AndroidJavaClass java = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject instance = java.CallStatic<AndroidJavaObject>("getInstance");
        Debug.Log("insert:" + SDKArgsEventHandle.Instance.insertLoadedAd);
        int loadedState = instance.Call<int>("isLoaded",SDKArgsEventHandle.Instance.insertLoadedAd);
        Debug.Log("isloaded " + loadedState);
        if (loadedState == 1)
        {
            instance.Call("showLoadedAd", cidAndroid, SDKArgsEventHandle.Instance.insertLoadedAd);
            this.videoAction = action;
            SDKManager.Instance.isBackGame = true;
        }
        else
        {
            Debug.Log("广告加载失败 直接提交比分");
            // On failure no callback runs; the only step taken is requesting the next type 1 ad.
            Instance.LoadNextAd(1);
        }
    }
    public void LoadNextAd(int type)
    {
        AndroidJavaClass java = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject instance = java.CallStatic<AndroidJavaObject>("getInstance");
        // Sends the CID and the type to the Java loadNextAd method. This is the bridge call, not
        // the three-argument native extern declared above.
        instance.Call("loadNextAd", cidAndroid, type);
    }
    private IEnumerator GetInsertAdsInternal()
    {
        
        // Expects the response body to be a plain integer.
        WWW getData = new WWW("https://ads-server.example/getAdvNum?gameId=" + gameId);
        yield return getData;
        Debug.Log("插屏广告数值：" + getData.text);
        int advNum;
        // A non-numeric body, or an error that leaves the text empty, fails the parse and leaves
        // both GameController values unchanged. isLastestNumer becomes true only after a
        // successful parse.
        if (int.TryParse(getData.text, out advNum))
        {
            GameController.Instance.getInsertAds = advNum;
            GameController.Instance.isLastestNumer = true;
        }
    }
}
