// Plain stand-in of the game's ad services (an ad service is not rebuilt): the ad-count server
// and the offerwall's task server, on 127.0.0.1 and a port given at start. It answers
// GET /getAdvNum?gameId=... with the interstitial count it was started with, and
// POST /task/completeTheTask (form fields gameId, deviceInfo, taskId) with "succeed" when
// deviceInfo is one of the devices it was started with, else "failed".
//   dotnet run --project stubs/AdServer -- PORT ADVNUM DEVICE...
// Tests start it in-process with AdServer.Start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class AdServer
{
    readonly HttpListener listener = new HttpListener();
    readonly int advNum;
    readonly HashSet<string> devices;

    AdServer(int port, int advNum, IEnumerable<string> devices)
    {
        this.advNum = advNum;
        this.devices = new HashSet<string>(devices);
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public static AdServer Start(int port, int advNum, IEnumerable<string> devices)
    {
        AdServer server = new AdServer(port, advNum, devices);
        server.listener.Start();
        Task.Run(server.Serve);
        return server;
    }

    public void Stop()
    {
        listener.Close();
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            string answer = Answer(context.Request);
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }

    string Answer(HttpListenerRequest request)
    {
        if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/getAdvNum")
        {
            return advNum.ToString();
        }
        if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/task/completeTheTask")
        {
            string form = new StreamReader(request.InputStream).ReadToEnd();
            Dictionary<string, string> fields = form.Split('&').Select(f => f.Split('=', 2)).Where(f => f.Length == 2)
                .ToDictionary(f => f[0], f => Uri.UnescapeDataString(f[1].Replace('+', ' ')));
            Console.WriteLine("task " + fields.GetValueOrDefault("taskId") + " from " + fields.GetValueOrDefault("deviceInfo"));
            return devices.Contains(fields.GetValueOrDefault("deviceInfo") ?? "") ? "succeed" : "failed";
        }
        return null;
    }

    static void Main(string[] args)
    {
        Start(int.Parse(args[0]), int.Parse(args[1]), args.Skip(2));
        Console.WriteLine("ad server stand-in on http://127.0.0.1:" + args[0] + "/ (Ctrl+C stops it)");
        Thread.Sleep(Timeout.Infinite);
    }
}
