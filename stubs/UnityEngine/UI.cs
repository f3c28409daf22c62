// Stand-in for Unity's UI (UnityEngine.UI) and the rewarded-ad service (UnityEngine.Advertisements):
// plain holders of the values the scripts read and write; nothing is drawn.
using System;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => (RectTransform)transform;
	}
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}
	public class Slider : Behaviour
	{
		float v;
		public float value { get => v; set => v = Mathf.Clamp01(value); }
	}
	public class Toggle : Behaviour { public bool isOn = true; }
	public class InputField : Behaviour { public string text = ""; }
	public class ScrollRect : Behaviour { }
	public class HorizontalLayoutGroup : Behaviour { }
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	// The ad service: supported and ready; an ad "plays" at once and reports the result the host set.
	public static class Advertisement
	{
		public static ShowResult NextResult = ShowResult.Finished;
		public static bool isSupported => true;
		public static void Initialize(string gameId) { }
		public static bool IsReady(string zone) => true;
		public static void Show(string zone, ShowOptions options)
		{
			ShowResult result = NextResult;
			NextResult = ShowResult.Finished;
			Engine.Out.WriteLine("Advertisement: " + zone + " " + result);
			options?.resultCallback?.Invoke(result);
		}
	}
}
