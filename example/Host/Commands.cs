// The host's commands (shared/DESIGN.md, "The start"): each line does what Unity and the phone would,
// or prints what the screen shows. A name with spaces is written in double quotes ("UI Left").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Commands
{
	/// <summary>
	/// The scene command accepts only these names. Any other name is refused here, before
	/// Engine.LoadScene is called.
	/// </summary>
	static readonly string[] SceneNames = { "TopMenu", "sc1", "sc2", "sc3", "sc4", "Title" };
	/// <summary>
	/// Every command writes its result here, and so does every error line Run prints.
	/// </summary>
	readonly TextWriter output;

	/// <summary>
	/// Marks a bad command line. Run catches it and prints "error: " plus the message, so a script
	/// keeps going after a bad line.
	/// </summary>
	class HostError : Exception { public HostError(string m) : base(m) { } }

	public Commands(TextWriter output)
	{
		this.output = output;
		// Engine output goes to the same writer as command output, and loading a scene by name
		// calls Scenes.Build to make its objects.
		Engine.Out = output;
		Engine.SceneBuilder = Scenes.Build;
	}

	/// <summary>
	/// Trims the line, skips blank lines and lines starting with '#', splits the rest into words
	/// and hands them to Do. Argument errors become one printed line instead of an exception.
	/// </summary>
	public void Run(string line)
	{
		string s = line.Trim();
		if (s.Length == 0 || s[0] == '#') return;
		var w = Words(s);
		string cmd = w[0].word;
		if (cmd != "type")
		{
			// Cuts a trailing comment: "frames 10 # wait" runs as "frames 10". Only words after
			// the first are cut. The type command keeps its words whole, so its text may contain
			// '#'.
			int hash = w.FindIndex(x => x.word.StartsWith("#"));
			if (hash > 0) w.RemoveRange(hash, w.Count - hash);
		}
		// For type, the text is the raw line after the object word, with its spacing kept. In
		// "type Name ab", w[1] ends at index 9, and Rest takes the string from index 10, giving
		// "ab". With no text word, the field is set to "".
		try { Do(cmd, w.Select(x => x.word).ToList(), cmd == "type" && w.Count > 2 ? Rest(s, w[1].end) : ""); }
		catch (HostError e) { output.WriteLine("error: " + e.Message); }
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException) { output.WriteLine("error: bad argument in: " + s); }
	}

	/// <summary>
	/// w[0] is the command word itself, so Need(w, 2) asks for one argument and Need(w, 4) asks for
	/// three.
	/// </summary>
	void Do(string cmd, List<string> w, string rest)
	{
		switch (cmd)
		{
		case "scene":
			Need(w, 2);
			if (!SceneNames.Contains(w[1])) throw new HostError("no scene " + w[1]);
			Engine.LoadScene(w[1]);
			break;
		case "frames": Need(w, 2); Engine.Frames(int.Parse(w[1], CultureInfo.InvariantCulture)); break;
		// At most one argument is passed to the method. Any words after w[3] are ignored.
		case "call": Need(w, 3); Call(Obj(w[1]), w[1], w[2], w.Count > 3 ? w[3] : null); break;
		case "type":
			Need(w, 2);
			// Sets the text property directly, as if the user had typed it.
			var field = Obj(w[1]).GetComponent<InputField>() ?? throw new HostError("no InputField on " + w[1]);
			field.text = rest;
			break;
		// With no third word the phase is enter.
		case "hit": Need(w, 3); Hit(w[1], w[2], w.Count > 3 ? w[3] : "enter"); break;
		case "move":
			Need(w, 4);
			var t = Obj(w[1]).transform;
			// Only x and y change. The object's z is kept.
			t.position = new Vector3(F(w[2]), F(w[3]), t.position.z);
			break;
		case "velocity":
			Need(w, 4);
			var body = Obj(w[1]).GetComponent<Rigidbody2D>() ?? throw new HostError("no Rigidbody2D on " + w[1]);
			body.velocity = new Vector2(F(w[2]), F(w[3]));
			break;
		case "finger":
			Need(w, 2);
			Engine.Touch(w[1] == "began" ? TouchPhase.Began : w[1] == "moved" ? TouchPhase.Moved : w[1] == "ended" ? TouchPhase.Ended
				: throw new HostError("finger began|moved|ended"));
			break;
		case "network":
			Need(w, 2);
			// Sets whether the engine reports the network as reachable.
			Engine.NetworkReachable = w[1] == "on" ? true : w[1] == "off" ? false : throw new HostError("network on|off");
			break;
		case "ad":
			Need(w, 2);
			// Sets the result the next ad show reports to its callback.
			Advertisement.NextResult = w[1] == "finished" ? ShowResult.Finished : w[1] == "skipped" ? ShowResult.Skipped
				: w[1] == "failed" ? ShowResult.Failed : throw new HostError("ad finished|skipped|failed");
			break;
		// Walks a list made from Engine.Roots before the walk starts.
		case "screen": foreach (var root in Engine.Roots.ToList()) Screen(root); break;
		// Show does not call Need. With no argument, reading w[1] throws
		// ArgumentOutOfRangeException, an ArgumentException, so Run prints "bad argument".
		case "show": Show(Obj(w[1])); break;
		case "prefs":
			foreach (var p in Engine.Prefs) output.WriteLine(p.Key + " = " + p.Value);
			break;
		default: throw new HostError("unknown command " + cmd);
		}
	}

	// A button or an engine message: the method on each component that has it; an IEnumerator it returns runs as a coroutine.
	void Call(GameObject go, string path, string method, string arg)
	{
		// Counts the components that had a matching method. Zero means the call reached nothing,
		// and that is reported as an error.
		int found = 0;
		foreach (var c in go.GetComponents<Component>())
		{
			// Asks Engine.Method for the method with 0 parameters when no argument was given, or 1
			// when one was.
			var m = Engine.Method(c.GetType(), method, arg == null ? 0 : 1);
			if (m == null) continue;
			var ps = m.GetParameters();
			// The argument is converted to the type of the first parameter. With no argument or no
			// parameters, null is passed.
			object value = arg != null && ps.Length > 0 ? Convert(arg, ps[0].ParameterType) : null;
			Engine.Invoke(c, method, value);
			found++;
		}
		if (found == 0) throw new HostError("no method " + method + " on " + path);
	}

	/// <summary>
	/// Handles several kinds of type. A string passes as is. A bool accepts "1", "0", "true" or
	/// "false" in any case. An enum parses by name, ignoring case. A primitive parses with the
	/// invariant culture, so "0.5" becomes 0.5f for a float parameter. Any other type is refused.
	/// </summary>
	static object Convert(string arg, Type type)
	{
		if (type == typeof(string)) return arg;
		if (type == typeof(bool)) return arg == "1" || arg.Equals("true", StringComparison.OrdinalIgnoreCase) ? true
			: arg == "0" || arg.Equals("false", StringComparison.OrdinalIgnoreCase) ? false : throw new HostError("not a bool: " + arg);
		if (type.IsEnum) return Enum.Parse(type, arg, true);
		if (type.IsPrimitive) return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
		throw new HostError("cannot pass " + arg + " as " + type.Name);
	}

	// A contact: trigger messages on both objects (each given the other's collider); on enter between two solid
	// colliders, OnCollisionEnter2D too, as Unity sends collision messages only where neither is a trigger.
	void Hit(string pa, string pb, string phase)
	{
		// Only enter, stay and exit are accepted. The enter case is the default that Do passes.
		string p = phase == "enter" ? "Enter" : phase == "stay" ? "Stay" : phase == "exit" ? "Exit" : throw new HostError("hit A B [stay|exit]");
		GameObject a = Obj(pa), b = Obj(pb);
		Collider2D ca = Collider(a, pa), cb = Collider(b, pb);
		// Each object receives the other object's collider, not its own.
		a.SendMessage("OnTrigger" + p + "2D", cb, SendMessageOptions.DontRequireReceiver);
		b.SendMessage("OnTrigger" + p + "2D", ca, SendMessageOptions.DontRequireReceiver);
		// Stay and exit send trigger messages only.
		if (p == "Enter" && !ca.isTrigger && !cb.isTrigger)
		{
			a.SendMessage("OnCollisionEnter2D", new Collision2D(cb), SendMessageOptions.DontRequireReceiver);
			b.SendMessage("OnCollisionEnter2D", new Collision2D(ca), SendMessageOptions.DontRequireReceiver);
		}
	}

	static Collider2D Collider(GameObject go, string path)
	{
		// An inactive object cannot take part in a contact, so the command fails instead of
		// sending messages.
		if (!go.activeInHierarchy) throw new HostError(path + " is not active");
		return go.GetComponent<Collider2D>() ?? throw new HostError("no Collider2D on " + path);
	}

	// What the screen shows: each active, enabled Text with visible text, in hierarchy order; a branch scaled
	// to 0 (a closed dialog) shows nothing.
	void Screen(GameObject go)
	{
		// The recursion stops at an object that is inactive itself. Because of this, an inactive
		// parent hides all of its children even though only activeSelf is tested.
		if (!go.activeSelf || go.transform.localScale.x == 0 || go.transform.localScale.y == 0) return;
		var text = go.GetComponent<Text>();
		// A Text is printed only if it is enabled, not fully transparent and not empty. Esc turns
		// line breaks into \n, so each Text prints on one line.
		if (text != null && text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text)) output.WriteLine(Engine.PathOf(go) + ": " + Esc(text.text));
		foreach (Transform child in go.transform) Screen(child.gameObject);
	}

	void Show(GameObject go)
	{
		var s = new StringBuilder(Engine.PathOf(go) + ": active=" + (go.activeSelf ? "true" : "false"));
		// The object is set active but is hidden by an ancestor.
		if (go.activeSelf && !go.activeInHierarchy) s.Append(" (parent inactive)");
		s.Append(" position=" + V(go.transform.position) + " scale=" + V(go.transform.localScale));
		// Rotation is printed only when it is not zero.
		if (go.transform.eulerAngles != Vector3.zero) s.Append(" rotation=" + V(go.transform.eulerAngles));
		var text = go.GetComponent<Text>();
		if (text != null) s.Append(" text=\"" + Esc(text.text) + "\" color=" + C(text.color) + (text.enabled ? "" : " (disabled)"));
		var image = go.GetComponent<Image>();
		if (image != null)
			s.Append(" image=" + (image.sprite != null ? image.sprite.name : "none") + " color=" + C(image.color)
				+ " fill=" + N(image.fillAmount) + (image.enabled ? "" : " (disabled)"));
		var slider = go.GetComponent<Slider>();
		if (slider != null) s.Append(" slider=" + N(slider.value));
		var toggle = go.GetComponent<Toggle>();
		if (toggle != null) s.Append(" toggle=" + (toggle.isOn ? "on" : "off"));
		var input = go.GetComponent<InputField>();
		if (input != null) s.Append(" input=\"" + Esc(input.text) + "\"");
		// the parts with no picture: the camera's zoom, particles, the body, and the sounds playing
		var cam = go.GetComponent<Camera>();
		if (cam != null) s.Append(" size=" + N(cam.orthographicSize));
		var ps = go.GetComponent<ParticleSystem>();
		if (ps != null) s.Append(" particles=" + (ps.isPlaying ? "on" : "off"));
		var body = go.GetComponent<Rigidbody2D>();
		if (body != null) s.Append(" velocity=" + V(body.velocity) + (body.isKinematic ? " kinematic" : ""));
		// Lists the clip names of all playing AudioSources on the object, joined with commas.
		var sounds = go.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name).ToList();
		if (sounds.Count > 0) s.Append(" playing=" + string.Join(",", sounds));
		output.WriteLine(s.ToString());
	}

	static GameObject Obj(string path) => Engine.Find(path) ?? throw new HostError("no object " + path);
	/// <summary>
	/// The error message names the command from w[0].
	/// </summary>
	static void Need(List<string> w, int n) { if (w.Count < n) throw new HostError(w[0] + ": missing argument"); }
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	/// <summary>
	/// Prints up to three decimals and drops trailing zeros: 1.5f prints "1.5", 2f prints "2", and
	/// 0.12345f prints "0.123".
	/// </summary>
	static string N(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
	static string V(Vector3 v) => "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")";
	static string C(Color c) => "(" + N(c.r) + ", " + N(c.g) + ", " + N(c.b) + ", " + N(c.a) + ")";
	static string Esc(string s) => (s ?? "").Replace("\n", "\\n");
	/// <summary>
	/// Skips the one character after the word, which is the blank that separated it from the text.
	/// </summary>
	static string Rest(string s, int end) => end < s.Length ? s.Substring(end + 1) : "";

	// Words separated by blanks; "a quoted name" is one word. Each word with the index just past it.
	static List<(string word, int end)> Words(string s)
	{
		// Blanks separate words. A quote with no closing quote runs to the end of the line.
		var list = new List<(string, int)>();
		for (int i = 0; i < s.Length;)
		{
			if (char.IsWhiteSpace(s[i])) { i++; continue; }
			if (s[i] == '"')
			{
				int j = s.IndexOf('"', i + 1);
				if (j < 0) j = s.Length;
				// For a quoted word, i and its end both move past the closing quote. With no
				// closing quote they move to the line's length.
				list.Add((s.Substring(i + 1, j - i - 1), i = Math.Min(j + 1, s.Length)));
				continue;
			}
			int start = i;
			while (i < s.Length && !char.IsWhiteSpace(s[i])) i++;
			list.Add((s.Substring(start, i - start), i));
		}
		return list;
	}
}
