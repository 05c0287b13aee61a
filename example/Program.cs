// The host's part, as Unity would play the game: builds the scene, runs frames at 60 a second
// (paced to the wall clock while it waits for input) and reads commands from standard input, one
// a line; see README.md.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

// The fixed hosts the game names are pointed at this machine (the ad server stand-in's port).
if (Environment.GetEnvironmentVariable("STUB_URL_MAP") == null)
{
    // Only fills the variable when it is absent, so a map given in the environment wins over this
    // default, which sends both fixed hosts to local port 5080.
    Environment.SetEnvironmentVariable("STUB_URL_MAP", "https://ads-server.example=http://127.0.0.1:5080;http://203.0.113.10=http://127.0.0.1:5080");
}
// The scene is built before the reader thread starts, so every command finds its objects in place.
Scene.Build();
BlockingCollection<string> lines = new BlockingCollection<string>();
// A background thread, so reading stdin never keeps the process alive after quit; CompleteAdding
// at end of input lets IsCompleted turn true once the queue is drained, which ends the loop.
new Thread(() =>
{
    string read;
    while ((read = Console.ReadLine()) != null)
    {
        lines.Add(read);
    }
    lines.CompleteAdding();
}) { IsBackground = true }.Start();

const float step = 1f / 60;
while (!lines.IsCompleted)
{
    // Waits at most 16 ms for a command; each timeout runs one frame, giving about 60 frames a
    // second while idle. Commands other than run advance no frame themselves.
    if (!lines.TryTake(out string line, 16))
    {
        Engine.Frame(step);
        continue;
    }
    Console.WriteLine("> " + line);
    // Repeated spaces give no empty words; a blank line has no words and falls to unknown command.
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (word.Length == 0 ? "" : word[0])
    {
        case "run":
            // Seconds become whole frames, truncated: "run 1.5" gives 90 frames, and zero or
            // negative seconds give none.
            for (int i = (int)(float.Parse(word[1], CultureInfo.InvariantCulture) * 60); i > 0; i--)
            {
                Engine.Frame(step);
            }
            break;
        case "click":
            // Find returns null for a missing or inactive object, and ?. then skips the message.
            Find(word[1])?.SendMessage(word[2]);
            break;
        case "trigger":
            // The second object's Collider2D is handed to the first object's OnTriggerEnter2D.
            Find(word[1])?.SendMessage("OnTriggerEnter2D", Find(word[2])?.GetComponent<Collider2D>());
            break;
        case "collide":
            Find(word[1])?.SendMessage("OnCollisionEnter2D", new Collision2D(Find(word[2])?.GetComponent<Collider2D>()));
            break;
        case "pointer":
            Input.mouseButtonHeld = true;
            // Only x comes from the command; y stays 0, and the button stays held until release.
            Input.mousePosition = new Vector3(float.Parse(word[1], CultureInfo.InvariantCulture), 0);
            break;
        case "release":
            Input.mouseButtonHeld = false;
            break;
        case "pause":
        case "resume":
            // Every object gets OnApplicationPause with true for pause and false for resume.
            Engine.Broadcast("OnApplicationPause", word[0] == "pause");
            break;
        case "nofill":
        case "fill":
            com.lali.main.Main.fill = word[0] == "fill";
            break;
        case "show":
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                Transform parent = text.transform.parent;
                Console.WriteLine("  " + (parent == null ? "" : parent.name + "/") + text.name + ": " + text.text);
            }
            GameController game = GameController.Instance;
            Console.WriteLine("  state " + game.currentStates + ", level " + GameData.Instance.GameLevel + ", coins " + GameData.Instance.Coins
                + ", score " + GameData.Instance.Score + " banked + " + game.playerScore + " this level");
            break;
        case "quit":
            // Returning from the top-level code ends the program.
            return;
        default:
            Console.WriteLine("unknown command");
            break;
    }
}

static GameObject Find(string name)
{
    GameObject go = GameObject.Find(name);
    if (go == null)
    {
        Console.WriteLine("no active object " + name);
    }
    return go;
}
