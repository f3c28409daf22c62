// Stand-in for the game's server (the runner_2016 endpoints the scripts call): a small web server
// on this machine, all state kept in memory per built app. Options: --version V, --notice TEXT,
// --maintenance TEXT, --ban NAME (with --urls http://127.0.0.1:PORT).
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;

public static class GameServer
{
	const int StaminaMax = 10, CoinCap = 99999, AdCoins = 1000, RecoveryCost = 1000, TopCount = 10;
	static readonly TimeSpan Step = TimeSpan.FromMinutes(5);
	const string Salt = "SALT_PLACEHOLDER";	// the text HttpConnector.EncryptRJ128 appends to the time
	const string IdChars = "abcdefghijklmnopqrstuvwxyz0123456789";	// never spells "NG" or "BAN"
	static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	class User { public long Uid; public string Name; public int Stamina = StaminaMax; public DateTime LastRecovery; public int Coins; public DateTime? LastAd; }
	// one user's best on one board; Value is "higher is better" (time is stored negated)
	class Best { public long Uid; public double Value; public string Text; public long Seq; }
	class State
	{
		public readonly Dictionary<long, User> Users = new Dictionary<long, User>();
		public readonly Dictionary<string, List<Best>> Boards = new Dictionary<string, List<Best>>();
		public long NextUid = 1001, Seq;
		public List<Best> Board(string stage, int kind)
		{
			string key = StageKey(stage) + "/" + kind;
			if (!Boards.TryGetValue(key, out var b)) Boards[key] = b = new List<Best>();
			return b;
		}
	}

	public static void Main(string[] args) => Build(args).Run();

	public static WebApplication Build(string[] args)
	{
		var builder = WebApplication.CreateBuilder(args);
		builder.Logging.SetMinimumLevel(LogLevel.Warning);
		var app = builder.Build();
		// options from the command line only (so a VERSION variable in the environment cannot leak in)
		var opt = new ConfigurationBuilder().AddCommandLine(args).Build();
		string version = opt["version"] ?? "1.2.0", notice = opt["notice"] ?? "", maintenance = opt["maintenance"], ban = opt["ban"];
		string announcement = JsonSerializer.Serialize(new[] { new Dictionary<string, object> {
			["maintenance_flag"] = maintenance == null ? 0 : 1, ["maintenance_text"] = maintenance ?? "" } }, JsonOpts);
		var st = new State();

		// under --maintenance, the endpoints whose callers look for maintenance_flag answer the announcement
		var noticed = new HashSet<string> { "c_announcement", "c_user_stamina", "c_user_stamina/stamina_use", "c_game_over", "c_server_time", "c_my_rank/point_update" };
		void On(string path, Func<Func<string, string>, string> handler) =>
			app.MapMethods("/runner_2016/" + path, new[] { "GET", "POST" }, async (HttpContext c) =>
			{
				var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
				string Get(string k) { string v = form?[k].ToString(); return string.IsNullOrEmpty(v) ? c.Request.Query[k].ToString() : v; }
				string answer;
				if (maintenance != null && noticed.Contains(path)) answer = announcement;
				else lock (st) answer = handler(Get);
				return Results.Text(answer, "text/plain", Encoding.UTF8);
			});
		// endpoints that take a uid: unknown → NG (or the given answer), banned name → BAN
		void OnUser(string path, Func<User, Func<string, string>, string> handler, string unknown = "NG") => On(path, get =>
		{
			if (!long.TryParse(get("uid"), out long uid) || !st.Users.TryGetValue(uid, out var u)) return unknown;
			if (ban != null && u.Name == ban) return "BAN";
			return handler(u, get);
		});

		On("c_server_time", _ => Format(Now()));
		On("c_version_get", _ => version);
		On("c_notice", _ => notice);
		On("c_announcement", _ => announcement);
		On("c_user_name_regist", get =>
		{
			string name = get("input_name");
			if (string.IsNullOrWhiteSpace(name)) return "NG";
			var u = new User { Uid = st.NextUid++, Name = name, LastRecovery = Now() };
			st.Users[u.Uid] = u;
			return u.Uid + RandomNumberGenerator.GetString(IdChars, 10);
		});
		OnUser("c_user_stamina", (u, _) =>
		{
			Recover(u);
			return JsonSerializer.Serialize(new[] { new Dictionary<string, string> {
				["befor_stamina"] = u.Stamina.ToString(), ["last_ecovery_time"] = Format(u.LastRecovery) } }, JsonOpts);
		});
		OnUser("c_user_stamina/stamina_use", (u, _) =>
		{
			Recover(u);
			if (u.Stamina <= 0) return "1";
			if (u.Stamina >= StaminaMax) u.LastRecovery = Now();
			u.Stamina--;
			return "0";
		});
		OnUser("c_game_over", (u, _) => "0");
		OnUser("c_user_coin/get_coin", (u, _) => u.Coins.ToString(), "0");
		OnUser("c_user_coin/coin_add", (u, _) =>
		{
			var now = Now();
			if (u.Coins + AdCoins > CoinCap) return "2";
			if (u.LastAd != null && now - u.LastAd.Value < Step) return "1";
			u.Coins += AdCoins;
			u.LastAd = now;
			return "0";
		});
		OnUser("c_user_coin/coin_stamina_max_recovery", (u, _) =>
		{
			Recover(u);
			if (u.Stamina >= StaminaMax) return "3";
			if (u.Coins < RecoveryCost) return "2";
			u.Coins -= RecoveryCost;
			u.Stamina = StaminaMax;
			u.LastRecovery = Now();
			return "0";
		});
		OnUser("c_my_rank/point_update", (u, get) =>
		{
			var f = Decrypt(get, "stg_type", "tp", "ctt", "jd", "gpt");
			if (f == null || !int.TryParse(f[0], out _) || !int.TryParse(f[1], out int tp) || !TryTime(f[2], out int hundredths)
				|| !double.TryParse(f[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double jd) || !int.TryParse(f[4], out int gpt))
				return "NG";
			var runs = new (double Value, string Text)[] { (tp, tp.ToString()), (-hundredths, f[2]), (jd, f[3]) };
			var ranks = new int[3];
			var news = new int[3];
			for (int k = 0; k < 3; k++)
			{
				var board = st.Board(f[0], k + 1);
				var b = board.Find(x => x.Uid == u.Uid);
				if (b == null) board.Add(b = new Best { Uid = u.Uid, Value = double.MinValue });
				if (runs[k].Value > b.Value)
				{
					b.Value = runs[k].Value;
					b.Text = runs[k].Text;
					b.Seq = ++st.Seq;
					news[k] = 1;
				}
				ranks[k] = Sorted(board).IndexOf(b) + 1;
			}
			u.Coins = Math.Clamp(u.Coins + Math.Max(0, gpt), 0, CoinCap);
			return string.Join("-", ranks) + "-" + string.Join("-", news);
		});
		OnUser("c_my_rank/ranking_list", (u, get) =>
		{
			if (!int.TryParse(get("rank_type"), out int kind) || kind < 1 || kind > 3) kind = 1;
			var list = Sorted(st.Board(get("stg_type"), kind));
			var items = list.Take(TopCount).Select((b, i) => new Dictionary<string, string> {
				["rank"] = (i + 1).ToString(), ["user_name"] = st.Users[b.Uid].Name, ["point"] = b.Text }).ToList();
			int me = list.FindIndex(b => b.Uid == u.Uid);
			string next = me < 0 ? "XXX" : me == 0 ? "0" : kind == 2 ? list[me - 1].Text
				: Math.Round(list[me - 1].Value - list[me].Value, 2).ToString(CultureInfo.InvariantCulture);
			items.Add(new Dictionary<string, string> { ["my_name"] = u.Name, ["my_rank"] = me < 0 ? "XXX" : (me + 1).ToString(), ["next_rank_need_point"] = next });
			return JsonSerializer.Serialize(items, JsonOpts);
		});
		OnUser("c_my_rank/serial_issue", (u, get) =>
			Sorted(st.Board(get("stg_type"), 1)).Take(TopCount).Any(b => b.Uid == u.Uid) ? RandomNumberGenerator.GetString(IdChars, 12) : "OUTSIDETHERANKING");
		OnUser("c_develop_user/user_delete", (u, _) =>
		{
			st.Users.Remove(u.Uid);
			foreach (var board in st.Boards.Values) board.RemoveAll(b => b.Uid == u.Uid);
			return "0";
		});
		OnUser("c_develop_user/user_stamina_update", (u, get) =>
		{
			if (!int.TryParse(get("recovery"), out int r)) return "NG";
			u.Stamina = Math.Clamp(r, 0, StaminaMax);
			u.LastRecovery = Now();
			return "0";
		});
		return app;
	}

	static DateTime Now() { var n = DateTime.Now; return n.AddTicks(-(n.Ticks % TimeSpan.TicksPerSecond)); }
	static string Format(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	static string StageKey(string s) => int.TryParse(s?.Trim(), out int n) ? n.ToString() : (s ?? "").Trim();
	static List<Best> Sorted(List<Best> board) => board.OrderByDescending(b => b.Value).ThenBy(b => b.Seq).ToList();

	// one back every 5 minutes, the remainder kept; when full the clock restarts at now
	static void Recover(User u)
	{
		var now = Now();
		long steps = (now - u.LastRecovery).Ticks / Step.Ticks;
		if (u.Stamina < StaminaMax && steps > 0)
		{
			u.Stamina = (int)Math.Min(StaminaMax, u.Stamina + steps);
			u.LastRecovery += TimeSpan.FromTicks(steps * Step.Ticks);
		}
		if (u.Stamina >= StaminaMax) u.LastRecovery = now;
	}

	// "MM:SS:hh" → hundredths of a second
	static bool TryTime(string s, out int hundredths)
	{
		var m = Regex.Match(s, @"^(\d{1,4}):([0-5]\d):(\d\d)$");
		hundredths = m.Success ? int.Parse(m.Groups[1].Value) * 6000 + int.Parse(m.Groups[2].Value) * 100 + int.Parse(m.Groups[3].Value) : 0;
		return m.Success;
	}

	// Undoes HttpConnector.EncryptRJ128 for each field (5 random chars + base64 + 5 random chars):
	// key = ASCII of MD5 hex of (Unix time of the minute, :00, local → UTC) + salt; AES ECB PKCS7.
	// Tries this minute and the one before; null when a field does not decrypt to plain ASCII text.
	static string[] Decrypt(Func<string, string> get, params string[] names)
	{
		var now = Now();
		for (int back = 0; back < 2; back++)
		{
			var minute = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0).AddMinutes(-back);
			double unixTime = (minute.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			string hex = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(unixTime + Salt)));
			using var aes = Aes.Create();
			aes.Key = Encoding.ASCII.GetBytes(hex);
			try
			{
				return names.Select(n =>
				{
					string v = get(n).Replace(' ', '+');	// a '+' that came unescaped reads as a space
					byte[] plain = aes.DecryptEcb(Convert.FromBase64String(v.Substring(5, v.Length - 10)), PaddingMode.PKCS7);
					if (plain.Any(b => b < 0x20 || b > 0x7e)) throw new FormatException();
					return Encoding.ASCII.GetString(plain).Trim();
				}).ToArray();
			}
			catch (Exception e) when (e is CryptographicException || e is FormatException || e is ArgumentException) { }
		}
		return null;
	}
}
