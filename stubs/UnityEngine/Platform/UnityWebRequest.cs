// Stand-in for the Unity engine: UnityEngine.Networking requests over the background fetch, completed from the frame loop.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal override void Poll() => webRequest.Poll();
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private Task<WebResult> task;
        private WebResult result;
        private UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD");

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isNetworkError => result != null && result.networkError;
        public bool isHttpError => result != null && !result.networkError && result.code >= 400;
        public string error => result?.error;
        public long responseCode => result?.code ?? 0;

        public string GetResponseHeader(string name) =>
            result != null && result.headers.TryGetValue(name, out string value) ? value : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent.");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            task = WebFetch.Start(url, method, cancel.Token);
            return operation;
        }

        internal void Poll()
        {
            if (result != null || !WebFetch.Finished(task))
                return;
            result = task.IsCompletedSuccessfully ? task.Result : new WebResult { networkError = true, error = "Request aborted" };
            downloadHandler?.Receive(result.data);
            operation.SetDone();
        }

        public void Dispose()
        {
            // Unity's Dispose also disposes the download handler by default, but here it only
            // cancels a fetch that is still running and leaves the handler and any result as they
            // are.
            if (task != null && !task.IsCompleted)
                cancel.Cancel();
        }
    }

    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        public byte[] data => received;
        internal void Receive(byte[] bytes) => received = bytes;
        /// <summary>
        /// Unity's Dispose frees the handler's native memory, but in this stub it does nothing.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D loaded;

        public Texture2D texture
        {
            get
            {
                if (loaded == null && data != null && data.Length > 0)
                {
                    var tex = new Texture2D(2, 2);
                    if (ImageConversion.LoadImage(tex, data))
                        loaded = tex;
                }
                return loaded;
            }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
