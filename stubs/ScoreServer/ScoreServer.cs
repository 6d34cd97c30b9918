// Stand-in for the games' score and news server, on this machine (127.0.0.1): it keeps the player
// names and best scores in memory and answers the game client's calls — the latest game version,
// a house ad or none, the top ten, a player's rank, setting a name (a taken name is refused) and
// setting a score (it says whether the score is a new best). The latest version and the house ad
// come from the settings SCORE_SERVER_LATEST_VERSION (default the app's own version),
// SCORE_SERVER_AD_IMAGE (an image file; unset, no ad) and SCORE_SERVER_AD_LINK (its store link).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace ScoreServer
{
    public static class ScoreServerStandIn
    {
        static HttpListener listener;
        static readonly object gate = new object();
        static readonly HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, int> scores = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        static string Setting(string name) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }
        static string AdImage { get { return Setting("SCORE_SERVER_AD_IMAGE"); } }

        /// <summary>Starts the server on a free loopback port (once); returns its base address.</summary>
        public static string Start()
        {
            lock (gate)
            {
                if (listener != null) return BaseUrl;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                BaseUrl = "http://127.0.0.1:" + port + "/";
                listener = new HttpListener();
                listener.Prefixes.Add(BaseUrl);
                listener.Start();
                new Thread(Serve) { IsBackground = true, Name = "score server" }.Start();
                return BaseUrl;
            }
        }

        public static string BaseUrl { get; private set; }

        /// <summary>Forgets every name and score.</summary>
        public static void Clear()
        {
            lock (gate) { names.Clear(); scores.Clear(); }
        }

        static void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception) { context.Response.StatusCode = 500; }
                finally { context.Response.Close(); }
            }
        }

        static void Json(HttpListenerResponse response, object body)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body));
            response.ContentType = "application/json";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static void Answer(HttpListenerContext context)
        {
            var request = context.Request; var response = context.Response;
            var name = request.QueryString["name"] ?? "";
            lock (gate)
            {
                switch (request.HttpMethod + " " + request.Url.AbsolutePath)
                {
                    case "GET /version":
                        Json(response, new { version = Setting("SCORE_SERVER_LATEST_VERSION") ?? UnityEngine.Application.version });
                        return;
                    case "GET /ad":
                        if (AdImage == null) { response.StatusCode = 204; return; }
                        Json(response, new { image = BaseUrl + "ad/image", storeLink = Setting("SCORE_SERVER_AD_LINK") });
                        return;
                    case "GET /ad/image":
                        if (AdImage == null || !File.Exists(AdImage)) { response.StatusCode = 404; return; }
                        var image = File.ReadAllBytes(AdImage);
                        response.ContentType = "image/png";
                        response.OutputStream.Write(image, 0, image.Length);
                        return;
                    case "GET /top10":
                        Json(response, scores.OrderByDescending(s => s.Value).ThenBy(s => s.Key, StringComparer.Ordinal).Take(10)
                            .Select(s => new { name = s.Key, score = s.Value }).ToArray());
                        return;
                    case "GET /rank":
                        if (!scores.ContainsKey(name)) { Json(response, new { rank = 0 }); return; }
                        Json(response, new { rank = 1 + scores.Count(s => s.Value > scores[name]) });
                        return;
                    case "POST /name":
                        var previous = request.QueryString["previous"];
                        if (name.Length == 0 || (names.Contains(name) && !string.Equals(previous, name, StringComparison.OrdinalIgnoreCase)))
                        {
                            response.StatusCode = 409;
                            Json(response, new { error = "name taken" });
                            return;
                        }
                        names.Add(name);
                        if (!string.IsNullOrEmpty(previous) && !string.Equals(previous, name, StringComparison.OrdinalIgnoreCase) && scores.TryGetValue(previous, out var carried))
                        {
                            scores.Remove(previous);
                            names.Remove(previous);
                            scores[name] = Math.Max(carried, scores.TryGetValue(name, out var own) ? own : 0);
                        }
                        Json(response, new { name });
                        return;
                    case "POST /score":
                        if (!int.TryParse(request.QueryString["score"], out var score) || name.Length == 0) { response.StatusCode = 400; return; }
                        var best = scores.TryGetValue(name, out var old) ? old : -1;
                        var newBest = score > best;
                        if (newBest) scores[name] = score;
                        Json(response, new { newBest });
                        return;
                    default:
                        response.StatusCode = 404;
                        return;
                }
            }
        }
    }
}
