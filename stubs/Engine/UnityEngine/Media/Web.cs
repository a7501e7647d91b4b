// Stand-in for the engine's web access: UnityWebRequest with its download handlers and WWW, over
// System.Net.Http.HttpClient (file:// URLs and plain paths read the file). Transfers run on a
// background task; a request's handler callbacks and completion run on the frame loop. Ping
// answers from Application.internetReachability (there is no real network to ping).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>Runs work posted from any thread at the end of the next frame, on the loop thread.</summary>
    internal static class MediaLoop
    {
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        static int hooked;

        public static void Post(Action action)
        {
            if (Interlocked.Exchange(ref hooked, 1) == 0) EngineLoop.AfterFrame += Drain;
            queue.Enqueue(action);
        }

        static void Drain()
        {
            int n = queue.Count;
            for (int i = 0; i < n && queue.TryDequeue(out Action a); i++)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>One transfer: HTTP(S) through a shared HttpClient, anything else read as a local file.
    /// Chunks are handed to onChunk as they arrive (on the background task).</summary>
    internal static class Transfer
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };

        public static async Task<(long code, string error)> Run(string url, string method, IDictionary<string, string> headers, byte[] body,
            Action<long, long> onStart, Action<byte[], int> onChunk, CancellationToken cancel)
        {
            try
            {
                if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    return await ReadFile(url, headers, onStart, onChunk, cancel);
                using var request = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url);
                if (body != null) request.Content = new ByteArrayContent(body);
                foreach (var h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel);
                long code = (long)response.StatusCode;
                onStart(code, response.Content.Headers.ContentLength ?? -1);
                using Stream s = await response.Content.ReadAsStreamAsync(cancel);
                await Pump(s, onChunk, cancel);
                return (code, code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null);
            }
            catch (OperationCanceledException) { return (0, "Request aborted"); }
            catch (Exception e) { return (0, e.InnerException?.Message ?? e.Message); }
        }

        static async Task<(long, string)> ReadFile(string url, IDictionary<string, string> headers, Action<long, long> onStart, Action<byte[], int> onChunk, CancellationToken cancel)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (!File.Exists(path)) return (404, "Cannot connect to destination host: " + path);
            using FileStream s = File.OpenRead(path);
            long from = 0;
            if (headers.TryGetValue("Range", out string range) && range.StartsWith("bytes=") && long.TryParse(range.Substring(6).Split('-')[0], out from))
                s.Seek(Math.Min(from, s.Length), SeekOrigin.Begin);
            onStart(from > 0 ? 206 : 200, s.Length - s.Position);
            await Pump(s, onChunk, cancel);
            return (from > 0 ? 206 : 200, null);
        }

        static async Task Pump(Stream s, Action<byte[], int> onChunk, CancellationToken cancel)
        {
            var buffer = new byte[64 * 1024];
            int n;
            while ((n = await s.ReadAsync(buffer, 0, buffer.Length, cancel)) > 0)
            {
                var chunk = new byte[n];
                Buffer.BlockCopy(buffer, 0, chunk, 0, n);
                onChunk(chunk, n);
            }
        }
    }

    public sealed class Ping
    {
        /// <summary>
        /// The address is ignored in this stub and no echo is sent, unlike Unity, which pings that
        /// host.
        /// </summary>
        public Ping(string address) { }
        // A reply comes back exactly when the program's network is up.
        public bool isDone => Application.internetReachability != NetworkReachability.NotReachable;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly MemoryStream received = new MemoryStream();
        volatile bool done;
        byte[] result;
        Texture2D textureValue;

        public string url { get; }
        public string error { get; private set; }
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                var (_, err) = await Transfer.Run(url ?? "", "GET", new Dictionary<string, string>(), null,
                    (c, length) => { }, (chunk, n) => { lock (received) received.Write(chunk, 0, n); }, cancel.Token);
                error = err;
                done = true;
            });
        }

        public byte[] bytes { get { if (!done) return new byte[0]; lock (received) return result ??= received.ToArray(); } }
        public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        public Texture2D texture
        {
            get
            {
                if (textureValue == null && done)
                {
                    textureValue = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url ?? "") };
                    if (!textureValue.LoadImage(bytes)) Debug.LogWarning("WWW.texture: not a PNG/JPEG image: " + url);
                }
                return textureValue;
            }
        }

        public AudioClip GetAudioClip() => GetAudioClip(true, false, AudioType.UNKNOWN);
        /// <summary>
        /// Only audioType steers decoding here, while threeD and stream are ignored, unlike Unity,
        /// which uses them to make a 3D or streaming clip.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            string name = Path.GetFileNameWithoutExtension(url ?? "");
            byte[] data = bytes;
            AudioClip clip = audioType == AudioType.MPEG ? AudioClip.FromMpeg(name, data) : AudioClip.FromWav(name, data) ?? AudioClip.FromMpeg(name, data);
            if (clip == null) throw new InvalidOperationException("WWW.GetAudioClip: cannot decode " + audioType + " audio from " + url);
            return clip;
        }

        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");

        public void Dispose() => cancel.Cancel();
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Receives the body of a UnityWebRequest. Subclasses override the protected hooks, which
    /// the request calls on the frame loop: ReceiveContentLengthHeader/ReceiveContentLength once, then
    /// ReceiveData per chunk (false stops the transfer), then CompleteContent.</summary>
    public class DownloadHandler : IDisposable
    {
        protected DownloadHandler() { }

        public byte[] data => GetData();

        protected virtual byte[] GetData() => null;
        protected virtual bool ReceiveData(byte[] data, int dataLength) => true;
        protected virtual void ReceiveContentLengthHeader(ulong contentLength) => ReceiveContentLength((int)Math.Min(contentLength, int.MaxValue));
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual void CompleteContent() { }
        protected virtual float GetProgress() => 0f;
        public virtual void Dispose() { }

        internal void OnLength(ulong n) => ReceiveContentLengthHeader(n);
        internal bool OnData(byte[] d, int n) => ReceiveData(d, n);
        internal void OnComplete() => CompleteContent();
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        readonly MemoryStream buffer = new MemoryStream();

        public DownloadHandlerBuffer() { }
        protected override bool ReceiveData(byte[] data, int dataLength) { buffer.Write(data, 0, dataLength); return true; }
        protected override byte[] GetData() => buffer.ToArray();
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override float progress { get => webRequest.isDone ? 1f : webRequest.downloadProgress; protected set { } }
        internal void Finish() => Complete();
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly ConcurrentQueue<Action> arrived = new ConcurrentQueue<Action>();
        CancellationTokenSource cancel;
        UnityWebRequestAsyncOperation operation;
        long expected = -1;
        bool started, finished;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>
        /// The transfer never reads this flag, so setting it changes nothing in this stub.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public ulong downloadedBytes { get; private set; }
        public float downloadProgress => isDone ? 1f : expected > 0 ? (float)downloadedBytes / expected : 0f;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer());

        public void SetRequestHeader(string name, string value)
        {
            if (started) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot set headers");
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (started) throw new InvalidOperationException("UnityWebRequest has already been sent");
            started = true;
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            cancel = new CancellationTokenSource();
            CancellationToken token = cancel.Token;
            var snapshot = new Dictionary<string, string>(headers);
            Task.Run(async () =>
            {
                var (code, err) = await Transfer.Run(url ?? "", method, snapshot, null,
                    (c, length) => arrived.Enqueue(() => { responseCode = c; expected = length; if (length >= 0) downloadHandler?.OnLength((ulong)length); }),
                    (chunk, n) => arrived.Enqueue(() => Deliver(chunk, n)), token);
                arrived.Enqueue(() => Finish(code, err));
            });
            MediaLoop.Post(Drain);
            return operation;
        }

        // Delivers what arrived since the last frame; keeps polling until the transfer ends.
        void Drain()
        {
            while (!finished && arrived.TryDequeue(out Action a)) a();
            if (!finished) MediaLoop.Post(Drain);
        }

        void Deliver(byte[] chunk, int n)
        {
            if (finished) return;
            downloadedBytes += (ulong)n;
            if (downloadHandler != null && !downloadHandler.OnData(chunk, n))
            {
                cancel.Cancel();
                Finish(responseCode, "Request aborted by the download handler");
            }
        }

        void Finish(long code, string err)
        {
            if (finished) return;
            finished = true;
            if (code != 0) responseCode = code;
            error = err;
            isNetworkError = err != null && code == 0;
            if (err == null) downloadHandler?.OnComplete();
            isDone = true;
            operation?.Finish();
        }

        public void Abort()
        {
            if (!started || finished) return;
            cancel?.Cancel();
            Finish(0, "Request aborted");
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
        }
    }
}
