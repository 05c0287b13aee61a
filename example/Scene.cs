// The host's part: what the Unity scene and prefabs would hold, built in code (engine scenes are
// not written as files). The example and the tests build the game from here.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every build begins with Engine.Reset; the resource paths and tags registered here are the ones
/// the game loads and looks up.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        Engine.Reset();
        Application.identifier = "com.example.ballshooter";

        // One ball prefab per level, "Prefabs/BallLevel1" to "Prefabs/BallLevel4", each with a
        // Score label under it, and one explosion effect per level.
        for (int level = 1; level <= 4; level++)
        {
            GameObject ball = Prefab("Prefabs/BallLevel" + level, "Ball");
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<Collider2D>();
            ball.AddComponent<Animator>();
            ball.AddComponent<Ball>();
            Label("Score", ball.transform);
            Prefab("Effect/Explode_Effect_" + level, "Untagged");
        }
        GameObject gold = Prefab("Prefabs/Gold", "Gold");
        gold.AddComponent<Image>();
        gold.AddComponent<Rigidbody2D>();
        gold.AddComponent<Collider2D>();
        gold.AddComponent<Gold>();
        GameObject bullet = Prefab("Prefabs/Bullet", "Bullet");
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<Collider2D>();
        bullet.AddComponent<Bullet>();
        Label("Text", Prefab("Prefabs/PopupScore", "Untagged").transform);

        // Objects found by tag; UFOController parents new bullets to the one tagged BallPool.
        Make("BallPool", null, "BallPool");
        Make("Explode_Effect", null, "Explode_Effect");
        Make("ScoreCanvas", null, "ScoreCanvas");
        // Side walls at x -4 and 4, the floor below at y -5, and the craft just above it at y -4.
        Make("Left", new Vector3(-4, 0)).AddComponent<Collider2D>();
        Make("Right", new Vector3(4, 0)).AddComponent<Collider2D>();
        GameObject plane = Make("Plane", new Vector3(0, -5));
        plane.AddComponent<Collider2D>();
        plane.AddComponent<Plane>();
        GameObject ufo = Make("UFO", new Vector3(0, -4));
        // HomePageManager.Start sets the sprite on this Image, so the craft needs it.
        ufo.AddComponent<Image>();
        ufo.AddComponent<Collider2D>();

        Make("SDKManager").AddComponent<SDKManager>();
        // UnitySendMessage finds this object by name, so the name has to stay SDKArgsEventHandle.
        Make("SDKArgsEventHandle").AddComponent<SDKArgsEventHandle>();
        Make("AdsManager").AddComponent<AdsManager>();

        // The panels start inactive, so their Awake runs only when first shown.
        GameObject gameOver = Make("GameOver");
        gameOver.SetActive(false);
        gameOver.AddComponent<GameOver>();
        GameObject extraLife = Make("ExtraLife");
        extraLife.SetActive(false);
        // FromExtraLifeToGameOver fades this Image out.
        extraLife.AddComponent<Image>();
        extraLife.AddComponent<ExtraLife>();
        GameObject gameWin = Make("GameWin");
        gameWin.SetActive(false);

        GameController controller = Make("GameController").AddComponent<GameController>();
        controller.ufo = ufo.AddComponent<UFOController>();
        // Ball i starts at startX and stops at endX at height startY: ball 0 goes from (-5.5, 3)
        // to (-3, 3), ball 2 from (5.5, 1) to (2, 1).
        float[] startX = { -5.5f, -5.5f, 5.5f, 5.5f }, endX = { -3, -2, 2, 3 }, startY = { 3, 1, 1, 3 };
        for (int i = 0; i < 4; i++)
        {
            controller.ballStartPosition.Add(Make("BallStart" + i, new Vector3(startX[i], startY[i])).transform);
            controller.ballEndPosition.Add(Make("BallEnd" + i, new Vector3(endX[i], startY[i])).transform);
        }
        controller.levelTips1 = Label("LevelTips1");
        controller.levelTips2 = Label("LevelTips2");
        controller.tipsScore = Label("TipsScore");
        controller.goldEnd_Pos = Make("GoldEnd", new Vector3(-3, 7)).transform;
        controller.process = Make("Process").AddComponent<Image>();
        controller.process_Handle = Make("ProcessHandle").AddComponent<Scrollbar>();

        HomePageManager home = Make("HomePageManager").AddComponent<HomePageManager>();
        home.change_bg = Make("ChangeBg");
        home.skins = Make("Skins");
        home.UFO = ufo;
        home.gameOver = gameOver;
        home.gameWin = gameWin;
        home.extraLife = extraLife;
        // Parts of a panel are made as its children, so they hide and show with it.
        home.extraLife_Info = Make("ExtraLifeInfo", null, "Untagged", extraLife.transform);
        home.noThanks = Label("NoThanks", extraLife.transform, "No thanks").gameObject;
        home.playerCoins = Label("PlayerCoins");
        home.playerCoins1 = Label("PlayerCoins1");
        home.level_Text = Label("LevelText", gameOver.transform);
        home.gameOver_RewardCoin = Label("GameOverRewardCoin", gameOver.transform);
        controller.gameOver_LevelTips1 = Label("GameOverLevelTips1", gameOver.transform);
        controller.gameOver_LevelTips2 = Label("GameOverLevelTips2", gameOver.transform);
        controller.gameOver_LevelTips3 = Label("GameOverLevelTips3", gameOver.transform);
        controller.gameOver_LevelTips4 = Label("GameOverLevelTips4", gameOver.transform);
        // GameOverAction pops in the first prompt for loadedState 1 and the second otherwise.
        home.gameOver_TipsToContinue = Label("TipsToContinue", gameOver.transform, "Double coins or continue").gameObject;
        home.gameOver_TipsToContinue_NoAds = Label("TipsToContinueNoAds", gameOver.transform, "Continue").gameObject;
        home.gameWin_LevelCleared = Label("LevelCleared", gameWin.transform);
        home.gameWin_TipsToContinue = Label("WinTipsToContinue", gameWin.transform, "Continue").gameObject;
    }

    /// <summary>
    /// The object takes the last path segment as its name, so "Prefabs/Gold" makes "Gold"; a path
    /// without '/' keeps its whole text, as LastIndexOf gives -1.
    /// </summary>
    static GameObject Prefab(string path, string tag)
    {
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { tag = tag };
        Resources.Register(path, go);
        return go;
    }

    /// <summary>
    /// A null position puts the object at Vector3.zero.
    /// </summary>
    static GameObject Make(string name, Vector3? position = null, string tag = "Untagged", Transform parent = null)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.position = position ?? Vector3.zero;
        return go;
    }

    /// <summary>
    /// Returns the Text rather than its object; the text defaults to empty.
    /// </summary>
    static Text Label(string name, Transform parent = null, string text = "")
    {
        Text label = Make(name, null, "Untagged", parent).AddComponent<Text>();
        label.text = text;
        return label;
    }
}
