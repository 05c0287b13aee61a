// Plain stand-in for the ad SDK's Java side (com.lali.main.Main): an ad service, not rebuilt.
// Loading an ad makes a fresh id and reports it to the object "SDKArgsEventHandle"; showing one
// uses it up and reports OnAdComplete. With fill off it loads nothing, so that every fallback of
// the game's AdsManager.Play can be reached.
using System.Collections.Generic;
using com.unity3d.player;

namespace com.lali.main
{
    public class Main
    {
        public const int Rewarded = 3, Interstitial = 1;
        public static bool fill = true;
        static readonly Main instance = new Main();
        static int lastId;
        readonly HashSet<string> loaded = new HashSet<string>();

        public static Main getInstance() { return instance; }

        // A fresh start: one rewarded ad and one interstitial.
        public void unityInit(object activity, string cid, string appId, string userId, string mode)
        {
            loaded.Clear();
            loadNextAd(cid, Rewarded);
            loadNextAd(cid, Interstitial);
        }

        public int isLoaded(string id) { return loaded.Contains(id) ? 1 : 0; }

        public void showLoadedAd(string cid, string id)
        {
            if (loaded.Remove(id))
            {
                UnityPlayer.UnitySendMessage("SDKArgsEventHandle", "OnAdComplete", id);
            }
        }

        public void loadNextAd(string cid, int type)
        {
            if (!fill)
            {
                return;
            }
            string id = "ad" + ++lastId;
            loaded.Add(id);
            UnityPlayer.UnitySendMessage("SDKArgsEventHandle", type == Rewarded ? "OnRewardLoaded" : "OnInsertLoaded", id);
        }
    }
}
