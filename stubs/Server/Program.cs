/*
 * Stands in for the game's backend (PELSARA API and web service): listens on 127.0.0.1 on the port
 * given first on the command line, keeps everything it is sent in memory and answers from it.
 *   dotnet run --project stubs/Server -- <port> [config folder, default ../../src/Resources/Config beside this file]
 *                                              [folder of sheets, default ../../src/Resources/Localization]
 * Paths are relative to http://127.0.0.1:<port>/. GET parameters go in the query string, POST and PUT
 * bodies are JSON objects. Answers are { "data": ... } or { "error": { type, code, message } } with the
 * HTTP status, as PELSARAApiResponse<T> reads them.
 *   GET  ping                                         data: server time, Unix seconds (double)
 *   GET  config/{fileName}                            the config file's JSON as it is, 404 if absent
 *   GET  localization/{locale}/{sheet}.json           the sheet's JSON as it is from the locale's folder of the
 *                                                     sheets folder, 404 if absent
 *   POST players {type, data: token}                  signs in (creates or finds the player):
 *                                                     data: {player: {id, name, picture}, session_id}
 *   GET  players/me             (header X-Session)    data: the session's player
 *   PUT  players/{id} {name, picture}   (X-Session)   renames the session's own player; data: the player
 *   GET  apps/{appId}                   (X-Session)   data: whether the player is registered with the app
 *   any  apps/{appId}/register          (X-Session)   registers the player with the app
 *   POST apps/{appId}/leaderboards/{lb}/scores {player_id, score}   (X-Session)
 *                                                     keeps the player's best; data: {score, rank, player}
 *   GET  apps/{appId}/leaderboards/{lb}/scores?offset=0&count=10
 *                                                     data: entries ranked by score, collection_info: {total}
 *   GET  apps/{appId}/leaderboards/{lb}/players/me    (X-Session)   data: the player's rank (1 is first)
 *   POST tracking/attempts  {TrackingAttempt}         saves a tracked run attempt
 *   GET  tracking/deaths?hazard_id=&app_version=      TrackRunnerDeathResult[] (a plain array): the Death
 *                                                     events of saved attempts, counted per area, segment,
 *                                                     position and platform (the platform as it was sent)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;

namespace MazeRunner.Server
{
    public class Backend
    {
        class Player
        {
            public string Id, Name = "", Picture = "";
            public JsonObject Json() => new JsonObject { ["id"] = Id, ["name"] = Name, ["picture"] = Picture };
        }

        readonly HttpListener listener = new HttpListener();
        readonly string configFolder;
        readonly string localizationFolder;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> playersByToken = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
        readonly HashSet<string> registrations = new HashSet<string>();
        readonly Dictionary<string, Dictionary<Player, int>> boards = new Dictionary<string, Dictionary<Player, int>>();
        readonly List<JsonNode> attempts = new List<JsonNode>();

        static void Main(string[] args)
        {
            string folder = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Path.GetDirectoryName(SourcePath()), "../../src/Resources/Config"));
            string sheets = Path.GetFullPath(args.Length > 2 ? args[2] : Path.Combine(Path.GetDirectoryName(SourcePath()), "../../src/Resources/Localization"));
            var backend = new Backend(int.Parse(args[0]), folder, sheets);
            Console.WriteLine("Backend stand-in on http://127.0.0.1:" + args[0] + "/, config from " + folder + ", sheets from " + sheets);
            backend.Run();
        }

        static string SourcePath([CallerFilePath] string path = null) => path;

        public Backend(int port, string configFolder, string localizationFolder)
        {
            this.configFolder = configFolder;
            this.localizationFolder = localizationFolder;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
        }

        public void Run()
        {
            while (listener.IsListening)
            {
                Answer(listener.GetContext());
            }
        }

        public void Stop() => listener.Close();

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            int status;
            string body;
            try
            {
                string text = new StreamReader(request.InputStream).ReadToEnd();
                string[] path = Uri.UnescapeDataString(request.Url.AbsolutePath).Trim('/').Split('/');
                Player me = sessions.GetValueOrDefault(request.Headers["X-Session"] ?? "");
                (status, body) = Route(request.HttpMethod, path, request.QueryString, text.Length > 0 ? JsonNode.Parse(text) : null, me);
            }
            catch (Exception e)
            {
                (status, body) = Fail(400, "bad_request", e.Message);
            }
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }

        (int, string) Route(string method, string[] path, System.Collections.Specialized.NameValueCollection query, JsonNode body, Player me)
        {
            switch (path)
            {
                case ["ping"]:
                    return Ok(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0);
                case ["config", var fileName]:
                    string file = Path.Combine(configFolder, Path.GetFileName(fileName));
                    return File.Exists(file) ? (200, File.ReadAllText(file)) : Fail(404, "not_found", "No config file " + fileName);
                case ["localization", var locale, var sheet]:
                    string sheetFile = Path.Combine(localizationFolder, Path.GetFileName(locale), Path.GetFileName(sheet));
                    return File.Exists(sheetFile) ? (200, File.ReadAllText(sheetFile)) : Fail(404, "not_found", "No sheet " + locale + "/" + sheet);
                case ["players"] when method == "POST":
                    string token = (string)body["type"] + ":" + (string)body["data"];
                    if (!playersByToken.TryGetValue(token, out Player player))
                    {
                        player = new Player { Id = (players.Count + 1).ToString() };
                        players[player.Id] = playersByToken[token] = player;
                    }
                    string sessionId = Guid.NewGuid().ToString("N");
                    sessions[sessionId] = player;
                    return Ok(new JsonObject { ["player"] = player.Json(), ["session_id"] = sessionId });
                case ["tracking", "attempts"] when method == "POST":
                    attempts.Add(body);
                    return Ok(true);
                case ["tracking", "deaths"]:
                    return (200, Deaths(query["hazard_id"], query["app_version"]).ToJsonString());
                case ["apps", var app, "leaderboards", var lb, "scores"] when method == "GET":
                    int offset = int.Parse(query["offset"] ?? "0"), count = int.Parse(query["count"] ?? "10");
                    var ranked = Ranked(app, lb);
                    return (200, new JsonObject
                    {
                        ["data"] = new JsonArray(ranked.Skip(offset).Take(count).Select(e => Entry(ranked, e.Key)).ToArray()),
                        ["collection_info"] = new JsonObject { ["total"] = ranked.Count },
                    }.ToJsonString());
            }
            if (me == null)
            {
                return Fail(401, "unauthorized", "No valid X-Session");
            }
            switch (path)
            {
                case ["players", "me"]:
                    return Ok(me.Json());
                case ["players", var id] when method == "PUT":
                    if (id != me.Id)
                    {
                        return Fail(403, "forbidden", "Not your player");
                    }
                    me.Name = (string)body["name"];
                    me.Picture = (string)body["picture"];
                    return Ok(me.Json());
                case ["apps", var app]:
                    return Ok(registrations.Contains(app + "/" + me.Id));
                case ["apps", var app, "register"]:
                    registrations.Add(app + "/" + me.Id);
                    return Ok(true);
                case ["apps", var app, "leaderboards", var lb, "scores"] when method == "POST":
                    if ((string)body["player_id"] != me.Id)
                    {
                        return Fail(403, "forbidden", "Not your player");
                    }
                    var board = Board(app, lb);
                    board[me] = Math.Max(board.GetValueOrDefault(me, int.MinValue), (int)body["score"]);
                    return Ok(Entry(Ranked(app, lb), me));
                case ["apps", var app, "leaderboards", var lb, "players", "me"]:
                    int rank = Ranked(app, lb).FindIndex(e => e.Key == me) + 1;
                    return rank > 0 ? Ok(rank) : Fail(404, "not_found", "No score on " + lb);
            }
            return Fail(404, "not_found", "No such path");
        }

        Dictionary<Player, int> Board(string app, string lb)
        {
            string key = app + "/" + lb;
            if (!boards.ContainsKey(key))
            {
                boards[key] = new Dictionary<Player, int>();
            }
            return boards[key];
        }

        List<KeyValuePair<Player, int>> Ranked(string app, string lb) => Board(app, lb).OrderByDescending(e => e.Value).ToList();

        static JsonObject Entry(List<KeyValuePair<Player, int>> ranked, Player player)
        {
            int index = ranked.FindIndex(e => e.Key == player);
            return new JsonObject { ["score"] = ranked[index].Value, ["rank"] = index + 1, ["player"] = player.Json() };
        }

        JsonArray Deaths(string hazardId, string appVersion)
        {
            var groups = attempts
                .Where(a => (string)a["version"] == appVersion)
                .SelectMany(a => a["events"].AsArray().Select(e => (attempt: a, e)))
                .Where(x => x.e["type"].ToString() is "5" or "Death" && (string)x.e["hazard_id"] == hazardId)
                .GroupBy(x => ((string)x.attempt["area_id"], x.e["segment_id"]?.ToString(), (double)x.e["pos_x"], (double)x.e["pos_z"], (string)x.attempt["platform"]));
            return new JsonArray(groups.Select((g, i) => new JsonObject
            {
                ["id"] = i + 1,
                ["area_id"] = g.Key.Item1,
                ["hazard_id"] = hazardId,
                ["segment_id"] = int.TryParse(g.Key.Item2, out int segment) ? segment : 0,
                ["pos_x"] = g.Key.Item3,
                ["pos_z"] = g.Key.Item4,
                ["total_deaths"] = g.Count(),
                ["app_version"] = appVersion,
                ["platform"] = g.Key.Item5,
            }).ToArray());
        }

        static (int, string) Ok(JsonNode data) => (200, new JsonObject { ["data"] = data }.ToJsonString());

        static (int, string) Fail(int status, string type, string message) =>
            (status, new JsonObject { ["error"] = new JsonObject { ["type"] = type, ["code"] = status, ["message"] = message } }.ToJsonString());
    }
}
