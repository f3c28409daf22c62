// The scenes, built in code as the editor would have saved them: the objects the scripts find by name or
// path, the objects their fields are wired to, the inspector numbers, tags and layers. Art and sound are
// blank placeholders. ScenesTopMenu.cs and ScenesStage.cs hold the larger scenes.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Build(string name)
	{
		switch (name)
		{
		case "TopMenu": TopMenu(); break;
		case "sc1": case "sc2": case "sc3": case "sc4": Stage(name[2] - '0'); break;
		case "Title": Title(); break;
		default: Engine.Out.WriteLine("error: no scene " + name); break;
		}
	}

	// In every scene: the sound manager (kept across scenes by its own Awake) and the analytics controller.
	static void Common()
	{
		var sm = Go("SoundManager");
		sm.tag = "SoundManager";
		var sound = sm.AddComponent<SoundManager>();
		sound.BGM = new[] { Clip("bgm_title", 60), Clip("bgm_menu", 60), Clip("bgm_stage", 60) };
		sound.SE = new AudioClip[14];
		for (int i = 0; i < sound.SE.Length; i++) sound.SE[i] = Clip("se_" + ((SOUNDNUMBER)i).ToString().ToLower(), 0.5f);
		sound.Voice = new[] { Clip("voice_start", 1), Clip("voice_clear", 1) };
		var ga = Go("GoogleAnalyticsController");
		ga.AddComponent<GoogleAnalyticsController>().googleAnalytics = ga.AddComponent<GoogleAnalyticsV4>();
	}

	// Title: the parts no other scene names (stage start, hold-to-start, blinking, turning, capture, serial, scrolling text).
	static void Title()
	{
		Common();
		var cv = Go("Canvas");
		Go("Title", cv).AddComponent<title>();
		Go("FrameRate", cv).AddComponent<targetFrameRate>();
		Img("start_Button", cv);
		Go("Blink", cv).AddComponent<changeAlpha>();
		Img("Loading", cv);
		Go("Rotate", cv).AddComponent<changeRotate>().name = "Loading";
		var hold = Go("MainCheck", cv).AddComponent<mainCheck>();
		hold.tex2 = Label("StartCount", hold.gameObject, "0");
		hold.imgGS = Img("Gauge", hold.gameObject);
		hold.imgGS.fillAmount = 0;
		var cap = Go("Capture", cv).AddComponent<captureTest>();
		cap.ttex = Label("CaptureLabel", cap.gameObject);
		var serial = Go("Serial", cv).AddComponent<SerialInput>();
		Go("Input", serial.gameObject).AddComponent<InputField>();
		Label("errorText", serial.gameObject);
		serial.call_back_panel = Go("SerialDone", serial.gameObject);
		Label("SerialDoneText", serial.call_back_panel, "シリアルを受け付けました");
		var news = Go("News", cv);
		Size(news, 300, 40);
		var scroll = Label("NewsText", news, "お知らせ").gameObject.AddComponent<ScrollText>();
		Size(scroll.gameObject, 200, 40);
		scroll.panel = news;
		scroll.text = scroll.gameObject;
		scroll.speed = 60f;
		Go("Stage Scroll View", cv).AddComponent<ScrollViewController>();
	}

	// ---- plain builders ----

	static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		if (!active) go.SetActive(false);
		return go;
	}

	static Text Label(string name, GameObject parent, string text = "")
	{
		var t = Go(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Img(string name, GameObject parent, float scale = 1f)
	{
		var i = Go(name, parent).AddComponent<Image>();
		i.sprite = Art(name);
		i.transform.localScale = new Vector3(scale, scale, scale);
		return i;
	}

	static GameObject At(GameObject go, float x, float y, float z = 0)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static void Size(GameObject go, float w, float h) { ((RectTransform)go.transform).sizeDelta = new Vector2(w, h); }
	static Sprite Art(string name) => new Sprite { name = name };
	static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };
}
