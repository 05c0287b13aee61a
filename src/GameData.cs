/*
 * Persists player progress and stats in PlayerPrefs behind a lazily created singleton. Every
 * getter reads straight from PlayerPrefs and every setter writes to it, so the stored value is
 * authoritative and survives restarts. Each setter also copies the value into a private field that
 * the getters never read. A key that has never been written reads as 0, 0f or an empty string,
 * which is PlayerPrefs' default. Compound updates such as Coins += n therefore read the saved
 * value, add to it and save it back in one expression.
 */
using UnityEngine;

/// <summary>
/// A plain class rather than a MonoBehaviour, so the singleton can be created with new and needs no
/// scene object.
/// </summary>
public class GameData
{
    private static GameData instance;
    /// <summary>
    /// These fields only mirror the last value set through this instance; the getters return the
    /// PlayerPrefs value instead.
    /// </summary>
    private int _score;               //得分
    private int _coins;                 //积分
    private int _fireSpeed;       //子弹速度
    private float _firePower;     //子弹锋利度
    private float _coinsIncome;    //积分收益
    private float _offlineIncome;  //离线收益



    private int _gameLevel;  //当前游戏关卡
    /// <summary>
    /// The highest level is stored as a string, unlike the current level, which is an int.
    /// </summary>
    private string _theHighestLevel;      //历史最高关卡
    //通过值储存子弹速度等级，轮胎等级
    private int upgradeLevel_FireSpeed;
    private int upgradeLevel_FirePower;
    private int upgradeLevel_CoinsIncome;
    private int upgradeLevel_OfflineIncome;
    //判断小车状态
    private int buyCar;
    //储存最高分
    private int bestScore;
    //记录未解锁皮肤的数量
    private string remainCar;
    //记录难度与金币倍率
    private float difficultyBase;
    private float moneyBase;
    //记录关卡位置偏移
    public Vector2 HightLevel1 = new Vector2(0,  5.5f);
    public Vector2 HightLevel2 = new Vector2(0,  6.2f);
    public Vector2 HightLevel3 = new Vector2(0, 6.9f);
    public Vector2 HightLevel4 = new Vector2(0, 7.4f);
    /// <summary>
    /// 游戏数据类单例
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                // Created on first access and then reused for the rest of the session.
                instance = new GameData();
            }
            return instance;
        }

    }
    /// <summary>
    /// 获取本地得分数据总和
    /// </summary>
    public int Score
    {
        get
        {
            // Returns 0 until Score has been set at least once.
            return PlayerPrefs.GetInt("Score");
        }

        set
        {
            _score = value;
            PlayerPrefs.SetInt("Score", _score);
        }
    }
    /// <summary>
    /// 获取本地积分数据
    /// </summary>
    public int Coins
    {
        get
        {
            return PlayerPrefs.GetInt("Coins");
        }

        set
        {
            _coins = value;
            PlayerPrefs.SetInt("Coins", _coins);
        }
    }
    /// <summary>
    /// 本地子弹速度数值
    /// </summary>
    public int FireSpeed
    {
        get
        {
            return PlayerPrefs.GetInt("FireSpeed");
        }

        set
        {
            _fireSpeed = value;
            PlayerPrefs.SetInt("FireSpeed", _fireSpeed);
        }
    }
    /// <summary>
    /// 本地子弹锋利度数值
    /// </summary>
    public float FirePower
    {
        get
        {
            return PlayerPrefs.GetFloat("FirePower");
        }

        set
        {
            _firePower = value;
            PlayerPrefs.SetFloat("FirePower", _firePower);
        }
    }
    /// <summary>
    /// 本地积分收益数值
    /// </summary>
    public float CoinsIncome
    {
        get
        {
            return PlayerPrefs.GetFloat("CoinsIncome");
        }

        set
        {
            _coinsIncome = value;
            PlayerPrefs.SetFloat("CoinsIncome", _coinsIncome);
        }
    }
    /// <summary>
    /// 本地离线收益数值
    /// </summary>
    public float OfflineIncome
    {
        get
        {
            return PlayerPrefs.GetFloat("OfflineIncome");
        }

        set
        {
            _offlineIncome = value;
            PlayerPrefs.SetFloat("OfflineIncome", _offlineIncome);
        }
    }
    /// <summary>
    /// 当前关卡
    /// </summary>
    public int GameLevel
    {
        get
        {
            // The key is "Level", not the property name; the saved data depends on that exact key.
            return PlayerPrefs.GetInt("Level");
        }

        set
        {
            _gameLevel = value;
            PlayerPrefs.SetInt("Level", _gameLevel);
        }
    }
    /// <summary>
    /// 历史最高关卡
    /// </summary>
    public string TheHighestLevel
    {
        get
        {
            // Returns an empty string before any value is saved, so callers that parse it must
            // handle "".
            return PlayerPrefs.GetString("HighestLevel");
        }

        set
        {
            _theHighestLevel = value;
            PlayerPrefs.SetString("HighestLevel", _theHighestLevel);
        }
    }
    /// <summary>
    /// 子弹速度升级等级
    /// </summary>
    public int UpgradeLevel_FireSpeed
    {
        get { return PlayerPrefs.GetInt("UpgradeLevel_FireSpeed"); }
        set
        {
            upgradeLevel_FireSpeed = value;
            PlayerPrefs.SetInt("UpgradeLevel_FireSpeed", upgradeLevel_FireSpeed);
        }
    }
    /// <summary>
    /// 子弹力量升级等级
    /// </summary>
    public int UpgradeLevel_FirePower
    {
        get { return PlayerPrefs.GetInt("UpgradeLevel_FirePower"); }
        set
        {
            upgradeLevel_FirePower = value;
            PlayerPrefs.SetInt("UpgradeLevel_FirePower", upgradeLevel_FirePower);
        }
    }
    /// <summary>
    /// 积分收益升级等级
    /// </summary>
    public int UpgradeLevel_CoinsIncome
    {
        get { return PlayerPrefs.GetInt("upgradeLevel_CoinsIncome"); }
        set
        {
            upgradeLevel_CoinsIncome = value;
            PlayerPrefs.SetInt("upgradeLevel_CoinsIncome", upgradeLevel_CoinsIncome);
        }
    }
    /// <summary>
    /// 离线收益升级等级
    /// </summary>
    public int UpgradeLevel_OfflineIncome
    {
        get { return PlayerPrefs.GetInt("upgradeLevel_OfflineIncome"); }
        set
        {
            upgradeLevel_OfflineIncome = value;
            PlayerPrefs.SetInt("upgradeLevel_OfflineIncome", upgradeLevel_OfflineIncome);
        }
    }
    /// <summary>
    /// 是否已经购买汽车
    /// </summary>
    public int BuyCar
    {
        // Stored as an int flag rather than a bool, since PlayerPrefs has no bool type.
        get { return PlayerPrefs.GetInt("buyCar"); }
        set
        {
            buyCar = value;
            PlayerPrefs.SetInt("buyCar", buyCar);
        }
    }
    /// <summary>
    /// 最高分
    /// </summary>
    public int BestScore
    {
        get { return PlayerPrefs.GetInt("BestScore"); }
        set
        {
            bestScore = value;
            PlayerPrefs.SetInt("BestScore", bestScore);
        }
    }
    /// <summary>
    /// 剩余皮肤
    /// </summary>
    public string RemainCar
    {
        get { return PlayerPrefs.GetString("remainCar"); }
        set
        {
            remainCar = value;
            PlayerPrefs.SetString("remainCar", remainCar);
        }
    }
    /// <summary>
    /// 难度系数
    /// </summary>
    public float DifficultyBase
    {
        // Reads 0f until it is first set, so a multiplier taken from it would zero the result.
        get { return PlayerPrefs.GetFloat("difficultyBase"); }
        set
        {
            difficultyBase = value;
            PlayerPrefs.SetFloat("difficultyBase", difficultyBase);
        }
    }
    /// <summary>
    /// 金币倍率
    /// </summary>
    public float MoneyBase
    {
        // Stored under "Money" rather than the property name; keep this key so existing saves
        // still load.
        get { return PlayerPrefs.GetFloat("Money"); }
        set
        {
            moneyBase = value;
            PlayerPrefs.SetFloat("Money", moneyBase);
        }
    }

}
