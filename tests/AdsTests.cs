/*
 * Checks how AdsManager handles a reward: it runs the callback once a loaded ad finishes, or, when
 * Main.fill is false, it runs the reward of the SDKManager flag that is set. It also checks that
 * coming back from the background shows an ad and then credits offline coins. Each test first runs
 * a few frames so the scene's startup code has run. It then calls the managers, advances frames
 * with Run, and asserts on GameController, GameData, PlayerPrefs and scene objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest
{
    [Fact]
    public void RewardRunsWhenTheAdCompletes()
    {
        Run(0.1f);
        // This is the id of the ad loaded now; once the ad has played, the test expects a
        // different id in its place.
        string shown = SDKArgsEventHandle.Instance.rewardLoadedAd;
        int rewarded = 0, inserted = 0;
        // Play does not call the reward at once. The callback waits until the ad has finished,
        // which shows up a few frames later, and isBackGame is set meanwhile.
        AdsManager.Instance.Play(() => rewarded++);
        Assert.Equal(0, rewarded);
        Assert.True(SDKManager.Instance.isBackGame);
        Run(0.05f);
        Assert.Equal(1, rewarded);
        Assert.NotEqual(shown, SDKArgsEventHandle.Instance.rewardLoadedAd);

        // PlayInsert is expected to call its callback the same way, after a few frames.
        AdsManager.Instance.PlayInsert(() => inserted++);
        Run(0.05f);
        Assert.Equal(1, inserted);
    }

    [Fact]
    public void EachFallbackRunsWhenNoAdIsLoaded()
    {
        // With fill false no ad counts as loaded, so each Play below is expected to run the reward
        // of the SDKManager flag just raised.
        com.lali.main.Main.fill = false;
        Run(0.1f);
        SDKManager sdk = SDKManager.Instance;
        AdsManager ads = AdsManager.Instance;
        int passed = 0, inserted = 0;
        // Each flag is raised right before its own Play, and the results of all five are checked
        // together after Run.
        sdk.isUnlockBg = Game.openSkins = true;
        ads.Play(null);
        sdk.isUnlockCar = true;
        Game.carIndex = 2;
        ads.Play(null);
        // The offline-rewards case is expected to move these 5 coins into Coins and leave
        // OfflineCoins at 0.
        Game.OfflineCoins = 5;
        sdk.isOfflineRewardsDoubled = true;
        ads.Play(null);
        sdk.isChangeCar = true;
        Game.carIndex = 3;
        ads.Play(null);
        sdk.isLevelPass = true;
        // Only this callback is expected to run; PlayInsert's callback stays at zero when no ad is
        // loaded.
        ads.Play(() => passed++);
        ads.PlayInsert(() => inserted++);
        Run(0.5f);
        Assert.False(Game.openSkins);
        // ChangeBg and Skins both end at y = -12, the position checked for these two panels after
        // their rewards.
        Assert.Equal(-12, Find("ChangeBg").transform.position.y);
        Assert.Equal(1, GameData.Instance.BuyCar);
        Assert.False(Game.isCarLocked);
        Assert.Equal(5, GameData.Instance.Coins);
        Assert.Equal(0, Game.OfflineCoins);
        Assert.Equal(3, PlayerPrefs.GetInt("Car"));
        Assert.Equal("Textures/Cars/3", Find("UFO").GetComponent<Image>().sprite.name);
        Assert.Equal(-12, Find("Skins").transform.position.y);
        Assert.Equal(1, passed);
        Assert.Equal(0, inserted);
        Assert.False(sdk.isUnlockBg || sdk.isUnlockCar || sdk.isOfflineRewardsDoubled || sdk.isChangeCar || sdk.isLevelPass);

        // A revive without an ad is expected to pause the game and show GameOver; doubling the
        // death coins after that returns home.
        sdk.isRevive = true;
        ads.Play(null);
        Run(0.6f);
        Assert.Equal(GameStates.GamePause, Game.currentStates);
        Assert.NotNull(Find("GameOver"));
        sdk.isDeathCoinsDoubled = true;
        ads.Play(null);
        Assert.Equal(GameStates.Home, Game.currentStates);
        Assert.False(sdk.isRevive || sdk.isDeathCoinsDoubled);

        // Back to the game without an ad: the login runs instead, once a second at most.
        ads.Play(null);
        Assert.True(sdk.isBackGame);
        // 1.1 s is just past the one-second gap, after which isBackGame is expected to be clear
        // again.
        Run(1.1f);
        Assert.False(sdk.isBackGame);
    }

    [Fact]
    public void BackFromTheBackgroundShowsTheAdThenLogsInWithOfflineCoins()
    {
        Run(0.1f);
        // With an OfflineIncome of 3 and a login 10.5 minutes ago, the asserted 30 matches 3 for
        // each of the 10 whole minutes.
        GameData.Instance.OfflineIncome = 3;
        PlayerPrefs.SetString("LoginTime", DateTime.Now.AddMinutes(-10.5).Ticks.ToString());
        // A pause followed by a resume, broadcast as the host does when the app leaves and
        // returns, is expected to start an ad and set isBackGame.
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Broadcast("OnApplicationPause", false);
        Assert.True(SDKManager.Instance.isBackGame);
        Run(0.05f);
        Assert.Equal(30, Game.OfflineCoins);

        // Back from the ad itself: no second ad.
        string next = SDKArgsEventHandle.Instance.rewardLoadedAd;
        // This second resume is the return from that ad, so isBackGame stays false and the next ad
        // id is still loaded.
        Engine.Broadcast("OnApplicationPause", false);
        Assert.False(SDKManager.Instance.isBackGame);
        Assert.Equal(1, com.lali.main.Main.getInstance().isLoaded(next));

        // Collecting with factor 2 turns the 30 offline coins into 60, which PlayerCoins shows.
        HomePageManager.Instance.Offline_Collect_Double(2);
        Assert.Equal(60, GameData.Instance.Coins);
        Assert.Equal("60", Text("PlayerCoins"));
    }
}
