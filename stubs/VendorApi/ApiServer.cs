// Stand-in for the vendor's web API: answers each api.php query with the bytes of <key>.json from a folder; the licence endpoint always refuses, for a MAC address of no machine (IANA's documentation one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VendorApi
{
    public sealed class ApiServer
    {
        static readonly string[] Queries = { "advert_list", "btn_list", "btn_id", "advert_id", "get_banner", "get_url", "get_news", "get_new_settings" };
        const string Refusal = "\uFEFF{\"ADS_APP\":{\"success\":false,\"msg\":\"Licence refused.\",\"user_info\":{\"user_id\":\"\",\"mac_address\":\"00005E005300\",\"user_key\":\"\",\"registration_id\":\"\",\"registration_date\":\"\"}}}";
        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        public readonly List<string> Requests = new List<string>();
        public int Port { get; }

        ApiServer(int port, string folder)
        {
            Port = port;
            this.folder = Path.GetFullPath(folder);
        }

        public static ApiServer Start(int port, string folder)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var server = new ApiServer(port, folder);
            server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.listener.Start();
            new Thread(server.Serve) { IsBackground = true }.Start();
            return server;
        }

        public void Stop() => listener.Close();

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var url = context.Request.Url;
            lock (Requests)
                Requests.Add(url.PathAndQuery);
            var path = url.AbsolutePath;
            byte[] body = null;
            if (path.EndsWith("/premium/api.php", StringComparison.OrdinalIgnoreCase))
                body = Encoding.UTF8.GetBytes(Refusal);
            else
            {
                var file = path.EndsWith("/api.php", StringComparison.OrdinalIgnoreCase) ? QueryFile(url.Query) : Uri.UnescapeDataString(path).TrimStart('/');
                var full = file == null ? null : Path.GetFullPath(Path.Combine(folder, file));
                if (full != null && full.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(full))
                    body = File.ReadAllBytes(full);
            }
            context.Response.StatusCode = body == null ? 404 : 200;
            if (body != null)
                context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        string QueryFile(string query)
        {
            var pairs = query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).Select(p => (key: Uri.UnescapeDataString(p[0]), value: p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "")).ToList();
            if (pairs.Count == 0)
                return null;
            var pick = pairs.Where(p => Queries.Contains(p.key)).OrderBy(p => Array.IndexOf(Queries, p.key)).DefaultIfEmpty(pairs[0]).First();
            var named = pick.key + "_" + pick.value + ".json";
            return pick.value != "" && File.Exists(Path.Combine(folder, named)) ? named : pick.key + ".json";
        }

        public static int Main(string[] args)
        {
            var folder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("VENDOR_API_FOLDER");
            var port = args.Length > 1 ? int.Parse(args[1]) : int.TryParse(Environment.GetEnvironmentVariable("VENDOR_API_PORT"), out int p) ? p : 8900;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                Console.Error.WriteLine("usage: VendorApi <folder of JSON files> [port, default 8900] (or VENDOR_API_FOLDER / VENDOR_API_PORT)");
                return 2;
            }
            var server = Start(port, folder);
            Console.WriteLine("Vendor API stand-in on http://127.0.0.1:" + server.Port + "/ serving " + Path.GetFullPath(folder) + "; Ctrl-C to stop.");
            using var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
