using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one global scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh install with the example's scene, and drives frames and messages
// as the host does.
public abstract class GameTest
{
    protected GameTest()
    {
        Environment.SetEnvironmentVariable("STUB_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs.json"));
        Environment.SetEnvironmentVariable("STUB_URL_MAP", "https://ads-server.example=http://127.0.0.1:9");
        PlayerPrefs.DeleteAll();
        com.lali.main.Main.fill = true;
        Scene.Build();
    }

    protected static GameController Game { get { return GameController.Instance; } }

    protected static List<Ball> Balls { get { return UnityEngine.Object.FindObjectsOfType<Ball>().ToList(); } }

    protected static List<int> BallsLoop
    {
        get { return (List<int>)typeof(GameController).GetField("BallsLoop", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
    }

    protected static void Run(float seconds)
    {
        for (int i = (int)Math.Ceiling(seconds * 60); i > 0; i--)
        {
            Engine.Frame(1f / 60);
        }
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static string Text(string name) { return Find(name).GetComponent<Text>().text; }

    protected static void Click(string name, string method) { Find(name).SendMessage(method); }

    protected static void Trigger(GameObject target, GameObject other)
    {
        target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
    }

    protected static void Collide(GameObject target, string other)
    {
        target.SendMessage("OnCollisionEnter2D", new Collision2D(Find(other).GetComponent<Collider2D>()));
    }

    // The home screen's tap; the first ball is out and started after three frames.
    protected static void StartLevel()
    {
        Run(0.1f);
        Click("HomePageManager", "StartGame");
        Run(0.05f);
    }

    protected static GameObject Spawn(string prefab)
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + prefab), Vector3.zero, Quaternion.identity, Find("BallPool").transform);
    }

    protected static Ball SpawnBall(int level, int value)
    {
        Ball ball = Spawn("BallLevel" + level).GetComponent<Ball>();
        ball.level = level;
        ball.value = value;
        ball.ballDirection = 1;
        Run(1f / 60);
        return ball;
    }

    // A fresh bullet (its Start sets its power) delivered to the ball as the physics would.
    protected static void Hit(Ball ball)
    {
        GameObject bullet = Spawn("Bullet");
        Run(1f / 60);
        Trigger(ball.gameObject, bullet);
    }
}
