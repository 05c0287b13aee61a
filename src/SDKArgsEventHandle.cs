using UnityEngine;

/// <summary>
/// Receives the ad SDK's UnitySendMessage calls, so its object must stay named
/// "SDKArgsEventHandle".
/// </summary>
public class SDKArgsEventHandle : MonoBehaviour
{
    public static SDKArgsEventHandle Instance;

    public string rewardLoadedAd;
    public string insertLoadedAd;

    void Awake()
    {
        Instance = this;
    }

    public void OnRewardLoaded(string id)
    {
        rewardLoadedAd = id;
    }

    public void OnInsertLoaded(string id)
    {
        insertLoadedAd = id;
    }

    /// <summary>
    /// Runs the reward stored by Play or PlayInsert once, then asks for the next ad of the same
    /// kind: 3 for rewarded, 1 for interstitial.
    /// </summary>
    public void OnAdComplete(string id)
    {
        System.Action action = AdsManager.Instance.videoAction;
        AdsManager.Instance.videoAction = null;
        if (action != null)
        {
            action();
        }
        AdsManager.Instance.LoadNextAd(id == rewardLoadedAd ? 3 : 1);
    }
}
