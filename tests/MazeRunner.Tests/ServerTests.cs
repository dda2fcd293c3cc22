// The backend stand-in (stubs/Server) as the game's PELSARA client calls it: sign-in, session, scores and rank.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MazeRunner.Server;
using Xunit;

namespace MazeRunner.Tests
{
    public class ServerTests
    {
        [Fact]
        public async Task SignedInPlayerIsFoundBySessionAndRankedByPostedScore()
        {
            // Binding to port 0 lets the OS choose a free port. The probe is then stopped so the
            // backend can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new Backend(port, ".", ".");
            // The server runs in the background without being awaited, and the finally block stops
            // it.
            _ = Task.Run(server.Run);
            var http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/") };

            // Send attaches a JSON body and the X-Session header only when they are given, and
            // parses every response as JSON.
            async Task<JsonNode> Send(HttpMethod method, string path, string body = null, string session = null)
            {
                var request = new HttpRequestMessage(method, path);
                if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                if (session != null) request.Headers.Add("X-Session", session);
                return JsonNode.Parse(await (await http.SendAsync(request)).Content.ReadAsStringAsync());
            }
            // SignIn posts a "facebook" sign-in with the given token, then reads the player id and
            // session id from the response's data.
            async Task<(string id, string session)> SignIn(string token)
            {
                var data = (await Send(HttpMethod.Post, "players", "{\"type\":\"facebook\",\"data\":\"" + token + "\"}"))["data"];
                return ((string)data["player"]["id"], (string)data["session_id"]);
            }
            const string board = "apps/app/leaderboards/lb_chapter_1/";

            try
            {
                var (me, session) = await SignIn("my-token");
                Assert.Equal(me, (string)(await Send(HttpMethod.Get, "players/me", session: session))["data"]["id"]);
                var (rival, rivalSession) = await SignIn("rival-token");
                // The rival posts 500 before the player posts 300, so the player's score ranks
                // second.
                await Send(HttpMethod.Post, board + "scores", "{\"player_id\":\"" + rival + "\",\"score\":500}", rivalSession);
                var posted = await Send(HttpMethod.Post, board + "scores", "{\"player_id\":\"" + me + "\",\"score\":300}", session);
                Assert.Equal(2, (int)posted["data"]["rank"]);

                // offset=1 skips the top entry, so the page starts with the player. The total
                // still counts both entries.
                var page = await Send(HttpMethod.Get, board + "scores?offset=1&count=10");
                Assert.Equal(2, (int)page["collection_info"]["total"]);
                Assert.Equal(me, (string)page["data"][0]["player"]["id"]);
                Assert.Equal(300, (int)page["data"][0]["score"]);
                // The board's players/me route answers with the rank of the session's player as
                // its data.
                Assert.Equal(2, (int)(await Send(HttpMethod.Get, board + "players/me", session: session))["data"]);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
