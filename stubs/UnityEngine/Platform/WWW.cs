// Stand-in for the Unity engine: legacy WWW over the background fetch; results are taken on the main thread when polled.
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly Task<WebResult> task;
        private WebResult result;
        private Texture2D cachedTexture;

        public WWW(string url)
        {
            this.url = url;
            task = WebFetch.Start(url, "GET", cancel.Token);
        }

        private WebResult Poll()
        {
            if (result == null && WebFetch.Finished(task))
                result = task.IsCompletedSuccessfully ? task.Result : new WebResult { networkError = true, error = "Request aborted" };
            return result;
        }

        public string url { get; }
        public override bool keepWaiting => Poll() == null;
        public bool isDone => Poll() != null;
        /// <summary>
        /// Unity's WWW reports fractional progress, but here progress stays 0 until the finished
        /// fetch is taken and then becomes 1, and bytesDownloaded likewise stays 0 until then.
        /// </summary>
        public float progress => Poll() != null ? 1f : 0f;
        public byte[] bytes => Poll()?.data ?? Array.Empty<byte>();
        public int bytesDownloaded => bytes.Length;
        public string text => Encoding.UTF8.GetString(bytes);

        public string error
        {
            get
            {
                WebResult r = Poll();
                if (r == null || r.error == null)
                    return null;
                return r.networkError ? r.error : r.code + " " + r.reason;
            }
        }

        public Texture2D texture
        {
            get
            {
                if (cachedTexture == null)
                {
                    var tex = new Texture2D(2, 2);
                    if (bytes.Length > 0)
                        ImageConversion.LoadImage(tex, bytes);
                    if (!isDone)
                        return tex;
                    cachedTexture = tex;
                }
                return cachedTexture;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (bytes.Length > 0)
                ImageConversion.LoadImage(tex, bytes);
        }

        public void Dispose()
        {
            if (!task.IsCompleted)
                cancel.Cancel();
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
    }
}
