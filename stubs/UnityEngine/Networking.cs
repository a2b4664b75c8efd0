// Stand-in for the Unity engine (not the real thing): WWW and UnityWebRequest, done with HttpClient (file:// read from disk).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    /// One GET running in the background.
    sealed class Download
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        public byte[] data;
        public long code;
        public string error;
        public bool networkError;

        public Download(string url) { task = Task.Run(() => Run(url)); }

        async Task Run(string url)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) { data = File.ReadAllBytes(uri.LocalPath); return; }
                using (var response = await client.GetAsync(uri, cancel.Token))
                {
                    data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    code = (long)response.StatusCode;
                    if (!response.IsSuccessStatusCode) error = code + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                networkError = true;
                error = e is OperationCanceledException ? "Request aborted" : e.Message;
            }
        }

        public bool done { get { return task.IsCompleted; } }
        public void Abort() { cancel.Cancel(); }
    }

    public class DownloadHandler
    {
        internal Download download;

        public byte[] data { get { return download.done ? download.data : null; } }
        public string text { get { var d = data; return d == null ? null : Encoding.UTF8.GetString(d); } }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// The stand-in loads no bundle contents: a finished download gives a blank bundle.
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return www.isDone && !www.isError && www.downloadHandler.data != null ? new AssetBundle { name = www.url } : null;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        Download download;

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }

        UnityWebRequest(string url, DownloadHandler handler) { this.url = url; downloadHandler = handler; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, new DownloadHandler()); }
        public static UnityWebRequest GetAssetBundle(string uri) { return new UnityWebRequest(uri, new DownloadHandlerAssetBundle()); }
        /// <summary>
        /// hash and crc are ignored, so no cache lookup or CRC check takes place. Unity uses them
        /// to reuse a cached bundle and to reject a download whose checksum differs.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) { return GetAssetBundle(uri); }

        public AsyncOperation Send()
        {
            download = downloadHandler.download = new Download(url);
            return new RequestOperation(this);
        }

        sealed class RequestOperation : AsyncOperation
        {
            readonly UnityWebRequest request;
            public RequestOperation(UnityWebRequest r) { request = r; }
            internal override bool Done { get { return request.isDone; } }
        }

        public bool isDone { get { return download != null && download.done; } }
        public bool isError { get { return isDone && download.networkError; } }
        public string error { get { return isDone ? download.error : null; } }
        public long responseCode { get { return isDone ? download.code : 0; } }
        public float downloadProgress { get { return isDone ? 1f : download == null ? -1f : 0f; } }
        public void Abort() { download?.Abort(); }
        public void Dispose() { Abort(); }
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Download download;
        Texture2D tex;

        public WWW(string url) { this.url = url; download = new Download(url); }

        /// <summary>
        /// hash and crc are ignored. Every call starts a fresh download, where Unity would first
        /// look for a cached bundle matching the hash.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }

        public string url { get; private set; }
        public bool isDone { get { return download.done; } }
        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>
        /// progress jumps from 0 to 1 when the task completes. Unity's WWW reports fractional
        /// progress while the bytes arrive.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? download.error : null; } }
        public byte[] bytes { get { return isDone && download.data != null ? download.data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(bytes);
                }
                return tex;
            }
        }

        /// The stand-in loads no bundle contents: a finished download gives a blank bundle.
        public AssetBundle assetBundle { get { return isDone && download.error == null ? new AssetBundle { name = url } : null; } }

        public void Dispose() { download.Abort(); }
    }
}
