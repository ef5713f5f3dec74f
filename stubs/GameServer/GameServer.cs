// Stand-in for the game server at http://analytics.example/multiplayer/multiLeaderboard.php: players, names and
// scores kept in memory. Clients reach it as their HTTP proxy (http_proxy=http://127.0.0.1:PORT), any host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer {
	class Player { public string name; public int score; }

	// game key -> players in order of registration
	readonly Dictionary<string, List<Player>> games = new Dictionary<string, List<Player>>();
	readonly Random random = new Random();
	TcpListener listener;
	int port;
	public bool log;

	public GameServer(int port) { this.port = port; }

	// The port listened on (the one the system gave when constructed with 0).
	public int Port { get { return port; } }

	public static void Main(string[] args) {
		var server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 8089) { log = true };
		server.Start();
		Console.WriteLine("Game server stand-in on 127.0.0.1:" + server.Port + " (http_proxy=http://127.0.0.1:" + server.Port + ")");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start() {
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		new Thread(() => {
			try {
				while (true) {
					TcpClient client = listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(_ => Serve(client));
				}
			} catch (SocketException) { } catch (ObjectDisposedException) { }
		}) { IsBackground = true }.Start();
	}

	public void Stop() { listener.Stop(); }

	// One HTTP/1.1 request per connection: request line (absolute URL from a proxy client, or a plain path), headers skipped.
	void Serve(TcpClient client) {
		using (client) {
			try {
				NetworkStream stream = client.GetStream();
				var reader = new StreamReader(stream, Encoding.UTF8);
				string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				string status = "200 OK", body = "";
				string target = requestLine.Length > 1 ? requestLine[1] : "";
				int start = target.StartsWith("http://") ? target.IndexOf('/', 7) : 0;
				target = start < 0 ? "/" : target.Substring(start);
				int q = target.IndexOf('?');
				string path = q < 0 ? target : target.Substring(0, q);
				if (!path.EndsWith("multiLeaderboard.php"))
					status = "404 Not Found";
				else
					body = Answer(q < 0 ? "" : target.Substring(q + 1));
				if (log) Console.WriteLine(string.Join(" ", requestLine) + " -> " + status + " " + body.Replace("\n", " | "));
				byte[] data = Encoding.UTF8.GetBytes(body);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
					+ data.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(data, 0, data.Length);
			} catch (IOException) { }
		}
	}

	// The answer to one query string (without '?'), e.g. "action=rating&game=Test&name=Bob".
	public string Answer(string query) {
		var args = HttpUtility.ParseQueryString(query);
		string action = args["action"], name = args["name"], game = args["game"] ?? "";
		int count;
		lock (games) {
			List<Player> players;
			if (!games.TryGetValue(game, out players))
				games[game] = players = new List<Player>();
			Player me = players.Find(p => p.name == name);
			List<Player> ranked = players.OrderByDescending(p => p.score).ToList();
			switch (action) {
			case "user":
				if (string.IsNullOrEmpty(name)) return "error: no name";
				// A name another player holds: a free variant, the name with a number after it.
				string free = name;
				for (int n = 2; players.Exists(p => p.name == free); n++) free = name + n;
				players.Add(new Player { name = free });
				return free;
			case "change_name":
				string oldName = args["old_name"] ?? "", newName = args["new_name"];
				if (string.IsNullOrEmpty(newName)) return "error: no new_name";
				// A name another player has: no change, the old name comes back.
				if (newName != oldName && players.Exists(p => p.name == newName)) return oldName;
				Player old = players.Find(p => p.name == oldName);
				if (old == null) players.Add(new Player { name = newName });
				else old.name = newName;
				return newName;
			case "rand_name":
				if (!int.TryParse(args["count"] ?? "1", out count)) return "error: bad count";
				return string.Join("\n", players.Where(p => p.name != name).OrderBy(p => random.Next()).Take(count)
					.Select(p => p.name + ";" + p.score + ";" + (ranked.IndexOf(p) + 1)));
			case "rating":
				if (me == null) return "error: unknown player " + name;
				return (ranked.IndexOf(me) + 1) + ";" + me.score;
			case "top10":
				return string.Join("\n", ranked.Take(10).Select(p => p.name + ";" + p.score));
			case "add_score":
			case "set_score":
				if (string.IsNullOrEmpty(name) || !int.TryParse(args["count"], out count)) return "error: name and count needed";
				if (me == null) players.Add(me = new Player { name = name });
				me.score = action == "add_score" ? me.score + count : count;
				return "0";
			case "get_score":
				if (me == null) return "error: unknown player " + name;
				return me.score.ToString();
			default:
				return "error: unknown action " + action;
			}
		}
	}
}
