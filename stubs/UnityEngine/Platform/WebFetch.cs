// Stand-in for the Unity engine: the background fetch behind WWW and UnityWebRequest (HttpClient on mapped/loopback hosts, or local files, relative ones from the working directory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class WebResult
    {
        public long code;
        public byte[] data = Array.Empty<byte>();
        public string error;
        public string reason;
        public bool networkError;
        public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    internal static class WebFetch
    {
        /// <summary>
        /// Unity's UnityWebRequest applies no timeout unless one is set, but every fetch here fails
        /// after 60 seconds with a "Request timeout" network error.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(60)
        };

        internal static bool Finished(Task<WebResult> task) =>
            task.IsCompleted || ((IAsyncResult)task).AsyncWaitHandle.WaitOne(5);

        public static Task<WebResult> Start(string url, string method, CancellationToken cancel) =>
            Task.Run(() => Run(url ?? "", method, cancel));

        private static string LocalPath(string url)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                return Uri.TryCreate(url, UriKind.Absolute, out Uri u) ? u.LocalPath : url.Substring(5);
            if (!url.Contains("://"))
                return url;
            return null;
        }

        internal static Uri Map(Uri uri, out bool allowed)
        {
            string map = Environment.GetEnvironmentVariable("STANDIN_HOSTS") ?? "";
            lock (StandIn.Host.HostMap)
                map = string.Join(",", StandIn.Host.HostMap.Select(h => h.Key + "=" + h.Value).Append(map));
            foreach (string entry in map.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = entry.Substring(0, eq).Trim();
                string target = entry.Substring(eq + 1).Trim();
                if (!key.Equals(uri.Host + ":" + uri.Port, StringComparison.OrdinalIgnoreCase)
                    && !key.Equals(uri.Host, StringComparison.OrdinalIgnoreCase))
                    continue;
                var to = new Uri(target.Contains("://") ? target : "http://" + target);
                allowed = true;
                return new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
            }
            allowed = uri.IsLoopback;
            return uri;
        }

        private static async Task<WebResult> Run(string url, string method, CancellationToken cancel)
        {
            var result = new WebResult();
            string path = LocalPath(url);
            if (path != null)
            {
                if (File.Exists(path))
                {
                    result.code = 200;
                    result.reason = "OK";
                    var length = new FileInfo(path).Length;
                    result.headers["Content-Length"] = length.ToString();
                    if (method != "HEAD")
                        result.data = await File.ReadAllBytesAsync(path, cancel);
                }
                else
                {
                    result.code = 404;
                    result.reason = "Not Found";
                    result.error = "HTTP/1.1 404 Not Found";
                }
                return result;
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                return Fail(result, "Malformed URL");
            uri = Map(uri, out bool allowed);
            // Unity contacts any host, but here only loopback hosts or hosts matched in the host
            // map or STANDIN_HOSTS are fetched, and others fail as a network error.
            if (!allowed)
                return Fail(result, "Cannot resolve destination host");
            try
            {
                using var request = new HttpRequestMessage(new HttpMethod(method), uri);
                using var response = await client.SendAsync(request, cancel);
                result.code = (long)response.StatusCode;
                result.reason = response.ReasonPhrase;
                foreach (var h in response.Headers)
                    result.headers[h.Key] = string.Join(", ", h.Value);
                foreach (var h in response.Content.Headers)
                    result.headers[h.Key] = string.Join(", ", h.Value);
                result.data = await response.Content.ReadAsByteArrayAsync(cancel);
                if (result.code >= 400)
                    result.error = "HTTP/1.1 " + result.code + " " + result.reason;
            }
            catch (HttpRequestException e) when (e.InnerException is System.Net.Sockets.SocketException)
            {
                return Fail(result, "Cannot connect to destination host");
            }
            catch (HttpRequestException e)
            {
                return Fail(result, e.Message);
            }
            catch (OperationCanceledException)
            {
                return Fail(result, cancel.IsCancellationRequested ? "Request aborted" : "Request timeout");
            }
            return result;
        }

        private static WebResult Fail(WebResult result, string error)
        {
            result.code = 0;
            result.networkError = true;
            result.error = error;
            return result;
        }
    }
}
