// Plain stand-in for Unity's networking (UnityEngine.Networking, WWW, WWWForm), doing real HTTP
// through the framework's HttpClient. The setting STUB_URL_MAP ("from=to" pairs split by ";")
// rewrites each URL that starts with "from" to start with "to", so that the fixed hosts the game
// names can point at a server on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Hashing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class AsyncOperation : CustomYieldInstruction
    {
        internal volatile bool done;
        public override bool keepWaiting { get { return !done; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        static readonly HttpClient client = new HttpClient();

        public string url;
        public string method;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        HttpContent content;

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string url, WWWForm form)
        {
            return Post(url, new ByteArrayContent(form.data), "application/x-www-form-urlencoded");
        }

        // The string is URL-encoded and sent form-url-encoded.
        public static UnityWebRequest Post(string url, string postData)
        {
            return Post(url, new ByteArrayContent(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData))), "application/x-www-form-urlencoded");
        }

        public static UnityWebRequest Post(string url, List<IMultipartFormSection> sections)
        {
            MultipartFormDataContent multipart = new MultipartFormDataContent();
            foreach (IMultipartFormSection section in sections)
            {
                multipart.Add(new ByteArrayContent(section.sectionData), section.sectionName);
            }
            return new UnityWebRequest(url, kHttpVerbPOST) { content = multipart, downloadHandler = new DownloadHandlerBuffer() };
        }

        static UnityWebRequest Post(string url, HttpContent body, string contentType)
        {
            body.Headers.ContentType = new MediaTypeHeaderValue(contentType);
            return new UnityWebRequest(url, kHttpVerbPOST) { content = body, downloadHandler = new DownloadHandlerBuffer() };
        }

        internal static string MapUrl(string url)
        {
            string map = Environment.GetEnvironmentVariable("STUB_URL_MAP") ?? "";
            foreach (string[] pair in map.Split(';').Select(p => p.Split('=', 2)).Where(p => p.Length == 2))
            {
                if (url.StartsWith(pair[0]))
                {
                    return pair[1] + url.Substring(pair[0].Length);
                }
            }
            return url;
        }

        // Sends the request in the background; a coroutine yields on the operation until done.
        public AsyncOperation Send()
        {
            AsyncOperation operation = new AsyncOperation();
            HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), MapUrl(url));
            if (uploadHandler != null)
            {
                request.Content = new ByteArrayContent(uploadHandler.data);
                if (!string.IsNullOrEmpty(uploadHandler.contentType))
                {
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
                }
            }
            request.Content ??= content;
            // The continuation runs on a thread-pool thread, so responseCode, error and done can
            // change at any point in a frame, where Unity updates a request on the main thread.
            client.SendAsync(request).ContinueWith(task =>
            {
                try
                {
                    HttpResponseMessage response = task.Result;
                    responseCode = (long)response.StatusCode;
                    if (isHttpError)
                    {
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                    downloadHandler?.Receive(response.Content.ReadAsByteArrayAsync().Result);
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.GetBaseException().Message;
                }
                operation.done = true;
            });
            return operation;
        }

        /// <summary>
        /// Does nothing here, where Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

        internal virtual void Receive(byte[] bytes) { data = bytes; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// The readable flag is ignored and texture only wraps the raw bytes, where Unity decodes
        /// them into an image.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture { get { return new Texture2D { bytes = data }; } }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly uint crc;

        // A crc of 0 skips the check; any other must be the CRC-32 of the downloaded bytes.
        public DownloadHandlerAssetBundle(string url, uint crc) { this.crc = crc; }

        /// <summary>
        /// The url is ignored and the bundle only wraps the downloaded bytes, where Unity loads the
        /// bundle's assets from them.
        /// </summary>
        public AssetBundle assetBundle { get { return crc != 0 && crc != Crc32.HashToUInt32(data) ? null : new AssetBundle { bytes = data }; } }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        /// <summary>
        /// The url and audioType are ignored and audioClip only wraps the raw bytes, where Unity
        /// decodes them into audio.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }

        public AudioClip audioClip { get { return new AudioClip { bytes = data }; } }
    }

    // Writes the body to its path.
    public class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;

        public DownloadHandlerFile(string path) { this.path = path; }

        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            File.WriteAllBytes(path, bytes);
        }
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType = "application/octet-stream";
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            sectionData = Encoding.UTF8.GetBytes(data);
        }

        public string sectionName { get; }
        public byte[] sectionData { get; }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string name, string value)
        {
            fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    // A GET sent at construction; text is "" when the request fails.
    public class WWW : CustomYieldInstruction
    {
        readonly UnityWebRequest request;
        readonly Networking.AsyncOperation operation;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            operation = request.Send();
        }

        public override bool keepWaiting { get { return operation.keepWaiting; } }
        public string text { get { return request.isNetworkError || request.isHttpError ? "" : request.downloadHandler.text; } }
    }
}
