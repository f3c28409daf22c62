// Stand-in for the Unity engine: the frame loop, scenes, time, the application and device services
// (Application, SceneManager, Debug, SystemInfo, Handheld), PlayerPrefs and the WWW client.
// `Engine` is the host's side (not Unity API): the host builds scenes, runs frames and passes on input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static TextWriter Out = Console.Out;
		public static Action<string> SceneBuilder;
		public static bool NetworkReachable = true;

		internal class Timer { public MonoBehaviour owner; public string method; public float due, rate; }
		static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
		static Touch? nextTouch;
		static bool building;
		internal static string sceneName = "", pendingScene;

		public static List<GameObject> Roots => roots;

		public static void Reset()
		{
			foreach (var go in roots.ToList()) DestroyNow(go);
			roots.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear(); endOfFrame.Clear();
			nextTouch = Input.current = null;
			pendingScene = null; sceneName = "";
			NetworkReachable = true;
			Time.time = Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1;
			PlayerPrefs.prefs = null;
		}

		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (var go in roots.Where(g => !g.kept).ToList()) DestroyNow(go);
			sceneName = name;
			building = true;
			try { SceneBuilder?.Invoke(name); }
			finally { building = false; }
			foreach (var go in roots.ToList()) WakeTree(go);
			FlushDestroyed();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Frame()
		{
			Time.frameCount++;
			// Unlike Unity, where deltaTime is the measured time of the last frame, every frame
			// here lasts exactly 1/60 second scaled by timeScale.
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += 1 / 60f;
			Input.current = nextTouch;
			nextTouch = null;

			var live = LiveBehaviours();
			foreach (var b in live.Where(b => !b.started && Alive(b))) { b.started = true; Call(b, "Start", null, false); }
			// FixedUpdate is called exactly once per frame here. Unity calls it on its own fixed
			// timestep, which can mean zero or several times in one frame.
			foreach (var b in live.Where(b => b.started && Alive(b))) Call(b, "FixedUpdate", null, false);
			foreach (var b in live.Where(b => b.started && Alive(b))) Call(b, "Update", null, false);

			foreach (var c in coroutines.ToList())
			{
				if (c.done || c.steppedFrame == Time.frameCount || c.waitFor is WaitForEndOfFrame) continue;
				if (c.waitFor is Coroutine inner && !inner.done) continue;
				Step(c);
			}
			foreach (var t in timers.ToList())
			{
				if (!timers.Contains(t) || t.due > Time.time) continue;
				if (!t.owner || !t.owner.gameObject.activeInHierarchy) { timers.Remove(t); continue; }
				if (t.rate > 0) t.due += t.rate; else timers.Remove(t);
				Call(t.owner, t.method, null, true);
			}

			foreach (var c in endOfFrame.ToList()) { endOfFrame.Remove(c); Step(c); }
			FlushDestroyed();
			if (pendingScene != null) LoadScene(pendingScene);
			Input.current = null;
		}

		public static void Touch(TouchPhase phase) { nextTouch = new Touch { phase = phase }; }

		public static GameObject Find(string pathOrName) => FindObject(pathOrName, false);
		public static string PathOf(GameObject go) => go.transform.parentT == null ? go.name : PathOf(go.transform.parentT.gameObject) + "/" + go.name;
		public static void MakeAsset(GameObject go) { RemoveRoot(go); go.isAsset = true; }
		public static IEnumerable<KeyValuePair<string, object>> Prefs => PlayerPrefs.Values.OrderBy(p => p.Key);

		// Calls a method (public or private) by name on a component; the host's buttons and messages come through here.
		public static void Invoke(Component c, string method, object arg) => Call(c, method, arg, true);

		// ---- inside the engine ----

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		// Every scene object in hierarchy order; activeOnly skips inactive branches.
		internal static IEnumerable<GameObject> SceneObjects(bool activeOnly)
		{
			var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
			while (stack.Count > 0)
			{
				var go = stack.Pop();
				if (go.destroyed || (activeOnly && !go.activeSelf)) continue;
				yield return go;
				for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
			}
		}

		internal static GameObject FindObject(string path, bool activeOnly)
		{
			var all = SceneObjects(activeOnly).ToList();
			if (path.Contains('/'))
			{
				string p = path.TrimStart('/');
				return all.FirstOrDefault(g => PathOf(g) == p) ?? (activeOnly ? null : all.FirstOrDefault(g => PathOf(g).EndsWith("/" + p)));
			}
			return all.FirstOrDefault(g => g.name == path);
		}

		static bool Alive(Behaviour b) => b.go != null && !b.go.destroyed && b.enabled && b.go.activeInHierarchy;
		static List<Behaviour> LiveBehaviours() => SceneObjects(true).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.awoken).ToList();

		internal static void WakeTree(GameObject go)
		{
			if (building || go.isAsset || !go.activeInHierarchy || go.transform.root.gameObject.isAsset) return;
			foreach (var c in go.components.ToList())
				if (!c.awoken) { c.awoken = true; Call(c, "Awake", null, false); }
			foreach (var child in go.transform.children.ToList())
				if (child.gameObject.activeSelf) WakeTree(child.gameObject);
		}

		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o is GameObject go) DestroyNow(go);
				else if (o is Component c && c.go != null && !c.destroyed)
				{
					Call(c, "OnDestroy", null, false);
					c.destroyed = true;
					c.go.components.Remove(c);
				}
				else o.destroyed = true;
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (var c in go.components) { if (c.awoken) Call(c, "OnDestroy", null, false); c.destroyed = true; }
			go.destroyed = true;
			if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			roots.Remove(go);
			coroutines.RemoveAll(c => c.owner.go == go);
			timers.RemoveAll(t => t.owner.go == go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		// Runs a coroutine up to its next yield.
		static void Step(Coroutine c)
		{
			if (!coroutines.Contains(c)) return;
			c.steppedFrame = Time.frameCount;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e, c.owner.GetType().Name + " coroutine"); more = false; }
			if (!more) { c.done = true; coroutines.Remove(c); return; }
			c.waitFor = c.routine.Current;
			if (c.waitFor is IEnumerator nested) c.waitFor = StartCoroutine(c.owner, nested);
			if (c.waitFor is WaitForEndOfFrame) endOfFrame.Add(c);
		}

		// The message method a call finds: the first of that name, own or inherited, that needs no more arguments.
		public static MethodInfo Method(Type t, string name, int args)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Count(p => !p.IsOptional) <= args);
				if (m != null) return m;
			}
			return null;
		}

		// Calls a message method if the component has it; exceptions are logged and the frame goes on, as in Unity.
		internal static bool Call(Component c, string name, object arg, bool runCoroutine)
		{
			var m = Method(c.GetType(), name, arg == null ? 0 : 1);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = ps.Select((p, i) => i == 0 && arg != null ? arg : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
			try
			{
				object r = m.Invoke(c, args);
				if (runCoroutine && r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException, c.GetType().Name + "." + name); }
			return true;
		}

		static void LogException(Exception e, string where)
		{
			string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			Out.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + " " + at);
		}
	}

	public static class Time
	{
		public static float deltaTime, time, realtimeSinceStartup;
		public static float timeScale = 1f;
		public static int frameCount;
	}

	public static class Debug
	{
		/// <summary>
		/// Here this is true only when the environment variable UNITY_DEBUG_BUILD is "1". In Unity
		/// it is true in the Editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1";
		public static void Log(object message) => Engine.Out.WriteLine(message);
		public static void LogError(object message) => Engine.Out.WriteLine("Error: " + message);
	}

	public static class Application
	{
		public static string loadedLevelName => Engine.sceneName;
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static NetworkReachability internetReachability =>
			Engine.NetworkReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "snow-runner");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		// The phone hands the URL to the store app or browser: here it is printed.
		public static void OpenURL(string url) => Engine.Out.WriteLine("OpenURL: " + url);

		// No renderer: the screenshot is a blank 1x1 PNG placeholder.
		public static void CaptureScreenshot(string file)
		{
			// Unlike Unity, which captures the rendered screen, this writes a fixed image into
			// persistentDataPath.
			string path = Path.Combine(persistentDataPath, file);
			File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/x8AAwMCAO+ip1sAAAAASUVORK5CYII="));
			Engine.Out.WriteLine("CaptureScreenshot: " + path);
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
	}

	public static class Handheld
	{
		/// <summary>
		/// These three are empty in this stub, so no activity indicator is ever shown. Unity shows
		/// and hides a spinner on the device.
		/// </summary>
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle s) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs;
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		// One line a key: "i key value" or "s key value".
		internal static Dictionary<string, object> Values
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						var p = line.Split(' ', 3);
						if (p.Length == 3) prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(p[2]) : Uri.UnescapeDataString(p[2]);
					}
				return prefs;
			}
		}

		public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : def;
		public static string GetString(string key, string def = "") => Values.TryGetValue(key, out object v) && v is string s ? s : def;
		/// <summary>
		/// Each SetInt, SetString and DeleteAll writes the whole file right away. Unity keeps
		/// changes in memory until Save or application quit.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() =>
			System.IO.File.WriteAllLines(File, Values.Select(p => (p.Value is int ? "i " : "s ") + Uri.EscapeDataString(p.Key) + " " + (p.Value is int ? p.Value.ToString() : Uri.EscapeDataString((string)p.Value))));
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
	}

	// The request completes at once (the caller's yield resumes next frame). The setting GAME_SERVER sends every
	// request to that address with the URL's path kept.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		public string url, text = "", error;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			if (!Engine.NetworkReachable) { error = "Could not resolve host"; return; }
			try
			{
				string server = Environment.GetEnvironmentVariable("GAME_SERVER");
				string target = string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).PathAndQuery;
				var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
				if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
				using var res = client.Send(req);
				text = new StreamReader(res.Content.ReadAsStream()).ReadToEnd();
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
		public override string ToString() => "WWW(" + url + ")";
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string name) => Application.LoadLevel(name);
	}
}
