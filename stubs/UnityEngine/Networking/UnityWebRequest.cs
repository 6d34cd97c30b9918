// Stand-in for the engine's web requests: real requests, file:// read from disk and http(s)://
// through HttpClient (refused while the host says the device is offline). An asset-bundle request
// with a cache entry is answered from the cache when that version is there, and is stored in it
// when it is downloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Hosting;

namespace UnityEngine.Networking
{
    /// <summary>
    /// SendWebRequest starts the request at once from a cache file, a local file or an HttpClient
    /// call. It then registers with Engine.Poll a callback that completes the async operation once
    /// Poll returns true. Finish puts the body into the download handler and, on success, lets the
    /// handler build its result, such as an asset bundle that it may write to the cache.
    /// </summary>
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
        public bool isDone { get; internal set; }
        internal virtual void Received(UnityWebRequest request) { }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal CachedAssetBundle? cached;
        public AssetBundle assetBundle { get; private set; }
        public static AssetBundle GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle; }
        internal override void Received(UnityWebRequest request)
        {
            assetBundle = AssetBundle.FromBytes(data);
            if (assetBundle == null) { request.error = "Failed to decompress data for the AssetBundle '" + request.url + "'."; return; }
            if (cached.HasValue && !request.fromCache) Caching.Store(cached.Value, data);
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(data); return t; } }
        public static Texture2D GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerTexture)?.texture; }
    }

    public class UploadHandlerRaw
    {
        public byte[] data;
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// All requests share this 30-second limit, and the timeout property below is never read,
        /// while in Unity that property aborts the request.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandlerRaw uploadHandler { get; set; }
        public string error { get; internal set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        /// <summary>
        /// Only 0 or 1 here, while Unity reports progress in between.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public int timeout { get; set; }
        internal bool fromCache;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task<HttpResponseMessage> pending;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) };
        }
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() }; }
        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0); }
        /// <summary>
        /// The crc is ignored here, while Unity checks a nonzero crc against the bundle.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle() }; }
        public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle, uint crc)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle { cached = cachedAssetBundle } };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Start();
            Engine.Poll(() =>
            {
                if (!Poll()) return false;
                op.Complete();
                return true;
            });
            return op;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        void Start()
        {
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            var bundle = downloadHandler as DownloadHandlerAssetBundle;
            var cachedFile = bundle != null && bundle.cached.HasValue ? Caching.Find(bundle.cached.Value) : null;
            if (cachedFile != null) { fromCache = true; Finish(200, File.ReadAllBytes(cachedFile), null); return; }
            Uri uri;
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri)) { Fail("Cannot resolve destination host"); return; }
            if (uri.IsFile)
            {
                if (File.Exists(uri.LocalPath)) Finish(200, File.ReadAllBytes(uri.LocalPath), null);
                else Fail("Cannot connect to destination host");
                return;
            }
            if (uri.Scheme != "http" && uri.Scheme != "https") { Fail("Unsupported protocol"); return; }
            if (!HostInput.Online) { Fail("Cannot resolve destination host"); return; }
            var message = new HttpRequestMessage(new HttpMethod(method), uri);
            if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data);
            foreach (var h in headers)
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            pending = http.SendAsync(message);
        }

        /// <summary>True once the request has its answer.</summary>
        internal bool Poll()
        {
            if (isDone) return true;
            // A frame takes its real time while a request is in flight, as on a device.
            if (pending != null && !pending.IsCompleted) pending.Wait(16);
            if (pending == null || !pending.IsCompleted) return false;
            if (pending.IsFaulted || pending.IsCanceled) { Fail(pending.Exception?.InnerException?.Message ?? "Request timeout"); return true; }
            var response = pending.Result;
            var body = response.Content.ReadAsByteArrayAsync().Result;
            Finish((long)response.StatusCode, body, response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase);
            return true;
        }

        void Fail(string message) { isNetworkError = true; error = message; isDone = true; if (downloadHandler != null) downloadHandler.isDone = true; }

        void Finish(long code, byte[] body, string httpError)
        {
            responseCode = code;
            downloadHandler.data = body;
            downloadHandler.isDone = true;
            error = httpError;
            if (httpError == null) downloadHandler.Received(this);
            isDone = true;
        }

        public void Dispose() { }
    }
}
