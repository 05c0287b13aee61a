/*
 * Checks that GameData values set in one scene are read back after Scene.Build, as after a
 * restart, and are written to the preferences file under their keys. It also checks
 * IsSameOrSubclassOf on class types.
 */
using System;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class SavedProgressTests : GameTest
{
    [Fact]
    public void ProgressSurvivesARestart()
    {
        GameData.Instance.GameLevel = 3;
        GameData.Instance.Coins = 42;
        GameData.Instance.FirePower = 2.5f;
        GameData.Instance.UpgradeLevel_CoinsIncome = 4;
        Scene.Build();
        Run(0.1f);
        Assert.Equal(3, GameData.Instance.GameLevel);
        Assert.Equal(42, GameData.Instance.Coins);
        Assert.Equal(2.5f, GameData.Instance.FirePower);
        Assert.Equal(4, GameData.Instance.UpgradeLevel_CoinsIncome);
        Assert.Equal("42", Text("PlayerCoins"));
        Assert.Equal("3", Text("LevelTips1"));
        // The file named by STUB_PLAYERPREFS must contain the keys "Level" and
        // "upgradeLevel_CoinsIncome".
        string saved = File.ReadAllText(Environment.GetEnvironmentVariable("STUB_PLAYERPREFS"));
        Assert.Contains("\"Level\"", saved);
        Assert.Contains("\"upgradeLevel_CoinsIncome\"", saved);
    }

    [Fact]
    public void IsSameOrSubclassOf()
    {
        // The result is true for a base class and for the type itself, and false the other way
        // round.
        Assert.True(typeof(Ball).IsSameOrSubclassOf(typeof(MonoBehaviour)));
        Assert.True(typeof(Ball).IsSameOrSubclassOf(typeof(Ball)));
        Assert.False(typeof(MonoBehaviour).IsSameOrSubclassOf(typeof(Ball)));
    }
}
