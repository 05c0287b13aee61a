/*
 * Checks C_UnityWebRequest, the interstitial count GameController reads, and IntegralWallMgr's
 * offerwall tasks, all against real HTTP servers on the loopback address. Requests finish on their
 * own schedule, so RunUntil keeps advancing frames and sleeping until a callback has come. Fetch
 * turns a callback-style call into a returned value. STUB_URL_MAP is set to map the game's fixed
 * hosts onto each server's port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests : GameTest
{
    // A small HTTP server of the test's: it records each request and answers "hello", or 404 on
    // /missing.
    sealed class TestServer : IDisposable
    {
        /// <summary>
        /// This is a local listener; its Url takes a free port found by FreePort.
        /// </summary>
        readonly HttpListener listener = new HttpListener();
        public readonly string Url = "http://127.0.0.1:" + FreePort();
        public string Method, ContentType, Body;

        public TestServer()
        {
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // A background loop answers requests one at a time. The fields keep only the latest
            // request, which the test reads after its callback has come.
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    Method = context.Request.HttpMethod;
                    ContentType = context.Request.ContentType;
                    Body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                    // Every path gets the body "hello"; only the status code differs.
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("hello"));
                    context.Response.Close();
                }
            });
        }

        public void Dispose() { listener.Close(); }
    }

    static int FreePort()
    {
        // Port 0 lets the system choose a free port, and the probe is stopped so a server can then
        // bind to it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // Runs frames, as the game would, until the request's callback has come.
    static void RunUntil(Func<bool> done)
    {
        // It tries at most 500 rounds of one frame plus a 10 ms sleep, about five seconds or more,
        // before the assert fails.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Engine.Frame(1f / 60);
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    static T Fetch<T>(Action<Action<T>> call) where T : class
    {
        // The called flag, not result, marks completion, because a callback may deliver null, as
        // the 404 audio clip does.
        T result = null;
        bool called = false;
        call(r =>
        {
            result = r;
            called = true;
        });
        RunUntil(() => called);
        return result;
    }

    [Fact]
    public void EachRequestOfTheHttpHelperReachesTheServer()
    {
        C_UnityWebRequest http = C_UnityWebRequest.Instance;
        using TestServer server = new TestServer();
        string file = Path.GetTempFileName();

        Assert.Equal("hello", Fetch<UnityWebRequest>(done => http.Get(server.Url + "/text", done)).downloadHandler.text);
        Fetch<UnityWebRequest>(done => http.DownloadFile(server.Url + "/file", file, done));
        Assert.Equal("hello", File.ReadAllText(file));
        Assert.Equal("hello", Encoding.UTF8.GetString(Fetch<Texture2D>(done => http.GetTexture(server.Url + "/t", done)).bytes));
        Assert.Equal("hello", Encoding.UTF8.GetString(Fetch<AssetBundle>(done => http.GetAssetBundle(server.Url + "/b", done)).bytes));
        Assert.Equal("hello", Encoding.UTF8.GetString(Fetch<AudioClip>(done => http.GetAudioClip(server.Url + "/a", done)).bytes));
        // A 404 is expected to hand the callback null instead of a clip.
        Assert.Null(Fetch<AudioClip>(done => http.GetAudioClip(server.Url + "/missing", done)));

        WWWForm form = new WWWForm();
        // The space in "a b" is expected to arrive as %20 in a urlencoded body.
        form.AddField("taskId", "a b");
        Fetch<UnityWebRequest>(done => http.Post(server.Url + "/form", form, done));
        Assert.Equal(("POST", "taskId=a%20b"), (server.Method, server.Body));
        Fetch<UnityWebRequest>(done => http.Post(server.Url + "/string", "x=1&y", done));
        // The string body is compared after unescaping, so only its content counts, and its
        // content type must be urlencoded.
        Assert.Equal("x=1&y", Uri.UnescapeDataString(server.Body));
        Assert.StartsWith("application/x-www-form-urlencoded", server.ContentType);
        // A multipart section is expected to arrive with a multipart content type and its field
        // name in the body.
        List<IMultipartFormSection> parts = new List<IMultipartFormSection> { new MultipartFormDataSection("level", "7") };
        Fetch<UnityWebRequest>(done => http.Post(server.Url + "/multipart", parts, done));
        Assert.StartsWith("multipart/form-data", server.ContentType);
        Assert.Contains("name=level", server.Body);

        bool? uploaded = null;
        // UploadByPut reports the outcome as a bool: true here, with the server seeing PUT and the
        // bytes, and false for the 404 path.
        http.UploadByPut(server.Url + "/put", Encoding.UTF8.GetBytes("saved"), ok => uploaded = ok);
        RunUntil(() => uploaded != null);
        Assert.Equal((true, "PUT", "saved"), (uploaded.Value, server.Method, server.Body));
        uploaded = null;
        http.UploadByPut(server.Url + "/missing", new byte[1], ok => uploaded = ok);
        RunUntil(() => uploaded != null);
        Assert.False(uploaded);
    }

    [Fact]
    public void AdsManagerReadsTheInterstitialCountFromTheAdServer()
    {
        // The test expects the 4 given to AdServer.Start back as getInsertAds once isLastestNumer
        // is set.
        int port = FreePort();
        AdServer ads = AdServer.Start(port, 4, new string[0]);
        Environment.SetEnvironmentVariable("STUB_URL_MAP", "https://ads-server.example=http://127.0.0.1:" + port);
        RunUntil(() => GameController.Instance.isLastestNumer);
        Assert.Equal(4, GameController.Instance.getInsertAds);
        ads.Stop();
    }

    [Fact]
    public void OfferwallStoresTasksAndSendsThemInTurn()
    {
        IntegralWallMgr wall = IntegralWallMgr.GetInstance();
        // The first store replaces "old" with "t1". After GetTaskArray, the next store appends
        // with a colon. GetTaskArray adds the stored ids to taskList without clearing it, so t1
        // appears twice.
        PlayerPrefs.SetString("LocalTask", "old");
        wall.TaskStoredLocally("t1");
        Assert.Equal("t1", PlayerPrefs.GetString("LocalTask"));
        wall.GetTaskArray();
        wall.TaskStoredLocally("t2");
        Assert.Equal("t1:t2", PlayerPrefs.GetString("LocalTask"));
        wall.GetTaskArray();
        Assert.Equal(new[] { "t1", "t1", "t2" }, wall.taskList);

        int port = FreePort();
        AdServer refusing = AdServer.Start(port, 0, new string[0]);
        Environment.SetEnvironmentVariable("STUB_URL_MAP", "http://203.0.113.10=http://127.0.0.1:" + port);
        // Dropping the duplicate t1 leaves the list matching the stored ids.
        wall.taskList.RemoveAt(0);
        // Console output is captured because a refusal shows only as a logged line containing
        // "failed".
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        wall.SendIntegralWallReward(wall.taskList[0]);
        RunUntil(() => log.ToString().Contains("failed"));
        Console.SetOut(console);
        // After a refusal, the stored ids and the list are expected to be unchanged.
        Assert.Equal("t1:t2", PlayerPrefs.GetString("LocalTask"));
        Assert.Equal(2, wall.taskList.Count);
        refusing.Stop();

        // This server accepts this device's id. Sending the first task is expected to go on to the
        // rest, ending with an empty list and an empty stored string.
        AdServer accepting = AdServer.Start(port, 0, new[] { SystemInfo.deviceUniqueIdentifier });
        wall.SendIntegralWallReward(wall.taskList[0]);
        RunUntil(() => wall.taskList.Count == 0);
        Assert.Equal("", PlayerPrefs.GetString("LocalTask"));

        // Each confirmed task leaves storage, whatever the length of its id.
        PlayerPrefs.SetString("LocalTask", "task1:task2");
        // The list is rebuilt from storage. task1 and task2 differ in length from t1 and t2, and
        // removing task1 must leave exactly "task2".
        wall.GetTaskArray();
        wall.SendIntegralWallReward(wall.taskList[0]);
        RunUntil(() => wall.taskList.Count == 1);
        Assert.Equal("task2", PlayerPrefs.GetString("LocalTask"));
        // The remaining task is then expected to go out on its own.
        RunUntil(() => wall.taskList.Count == 0);
        accepting.Stop();
    }
}
