// Stand-in for the game's statistics web server: answers the requests of MessageWebServer (an HTTP
// POST of a form whose field "type" names the request) on loopback, keeping players and games in
// memory and computing its answers from them. An accepted request is answered with DB_ACTIONS_OK
// followed by key=value lines; a refused one with DB_ACTIONS_FAILED and the reason.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class StatsServer
{
    private class Player
    {
        public string name;
        public string email;
        public string country;
    }

    private class Game
    {
        public string playerKey;
        public string difficulty;
        public string theme;
        public string layout;
        public string state;
        public int score;
        public int time;
    }

    private readonly HttpListener listener = new HttpListener();
    private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    private readonly List<Game> games = new List<Game>();
    private int sessionCount;

    /// <summary>
    /// Listens on http://127.0.0.1:PORT/ and http://localhost:PORT/ and answers on a thread of its own.
    /// </summary>
    public void Start(int p_port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + p_port + "/");
        listener.Prefixes.Add("http://localhost:" + p_port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(Answer(HttpUtility.ParseQueryString(body)));
                context.Response.ContentType = "text/plain";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the game aborted the request (MessageWebServerAbort), or the server stopped, before the answer was written
            }
        }
    }

    /// <summary>
    /// The answer to one request, computed from the players and games kept so far.
    /// </summary>
    private string Answer(NameValueCollection p_form)
    {
        lock (this)
        {
            string type = p_form["type"];
            string key = p_form["player_key"];
            if (type == "ADD_GAME_SESSION")
            {
                sessionCount++;
                Console.WriteLine("Game session " + sessionCount + " of " + p_form["unique_identifier"] + " version " + p_form["version"]);
                return "DB_ACTIONS_OK\n";
            }
            if (type == "CREATE_PLAYER")
            {
                key = Guid.NewGuid().ToString("N");
                players[key] = new Player { name = p_form["name"], email = p_form["email"], country = p_form["country"] };
                return "DB_ACTIONS_OK\nplayer_key=" + key + "\n";
            }
            if ((type == "UPDATE_PLAYER" || type == "ADD_A_GAME_STATISTICS") && (key == null || !players.ContainsKey(key)))
                return "DB_ACTIONS_FAILED\nunknown player_key\n";
            if (type == "UPDATE_PLAYER")
            {
                players[key] = new Player { name = p_form["name"], email = p_form["email"], country = p_form["country"] };
                return "DB_ACTIONS_OK\n";
            }
            if (type == "ADD_A_GAME_STATISTICS")
            {
                games.Add(new Game
                {
                    playerKey = key, difficulty = p_form["difficulty"], theme = p_form["theme"], layout = p_form["layout"],
                    state = p_form["state"], score = int.Parse(p_form["score"]), time = int.Parse(p_form["time"])
                });
                return "DB_ACTIONS_OK\n";
            }
            if (type == "TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT")
                return "DB_ACTIONS_OK\n" + BestAndRank(key, p_form["difficulty"], p_form["theme"], p_form["layout"]);
            return "DB_ACTIONS_FAILED\nunknown type\n";
        }
    }

    /// <summary>
    /// Over the won games of one difficulty, theme and layout: the player's best score (highest)
    /// and time (lowest), the world's bests, and the player's rank among the players' bests.
    /// </summary>
    private string BestAndRank(string p_key, string p_difficulty, string p_theme, string p_layout)
    {
        List<Game> won = games.Where(g => g.state == "STATE_WON" && g.difficulty == p_difficulty &&
                                          g.theme == p_theme && g.layout == p_layout).ToList();
        Dictionary<string, int> scores = won.GroupBy(g => g.playerKey).ToDictionary(p => p.Key, p => p.Max(g => g.score));
        Dictionary<string, int> times = won.GroupBy(g => g.playerKey).ToDictionary(p => p.Key, p => p.Min(g => g.time));
        int playerScore = p_key != null && scores.ContainsKey(p_key) ? scores[p_key] : -1;
        int playerTime = p_key != null && times.ContainsKey(p_key) ? times[p_key] : -1;
        return "player_score=" + playerScore + "\n" +
               "best_score=" + (won.Count > 0 ? scores.Values.Max() : -1) + "\n" +
               "rank_score=" + (playerScore >= 0 ? 1 + scores.Values.Count(s => s > playerScore) : -1) + "\n" +
               "player_time=" + playerTime + "\n" +
               "best_time=" + (won.Count > 0 ? times.Values.Min() : -1) + "\n" +
               "rank_time=" + (playerTime >= 0 ? 1 + times.Values.Count(t => t < playerTime) : -1) + "\n";
    }
}
