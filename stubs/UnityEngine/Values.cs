// Stand-in for the Unity engine: the value types and small static helpers the game's scripts use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 right => new Vector2(1, 0);
		public static Vector2 down => new Vector2(0, -1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static float Angle(Vector3 from, Vector3 to)
		{
			float d = from.magnitude * to.magnitude;
			if (d < 1e-15f) return 0;
			float c = Mathf.Clamp((from.x * to.x + from.y * to.y + from.z * to.z) / d, -1, 1);
			return (float)(Math.Acos(c) * 180 / Math.PI);
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
	}

	// Rotations are kept as Euler angles: no engine turns anything here.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
		public static Color yellow => new Color(1, 0.92f, 0.016f);
		public static Color green => new Color(0, 1, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color white => new Color(1, 1, 1);
		public static Color Lerp(Color a, Color b, float t) { t = Mathf.Clamp01(t); return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct GradientColorKey { public Color color; public float time; }
	public struct GradientAlphaKey { public float alpha; public float time; }

	public class Gradient
	{
		GradientColorKey[] colors = new GradientColorKey[0];
		GradientAlphaKey[] alphas = new GradientAlphaKey[0];
		public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colors = c; alphas = a; }
		public Color Evaluate(float t)
		{
			Color c = Blend(colors.Length, i => colors[i].time, i => colors[i].color, t);
			Color a = Blend(alphas.Length, i => alphas[i].time, i => new Color(0, 0, 0, alphas[i].alpha), t);
			return new Color(c.r, c.g, c.b, alphas.Length > 0 ? a.a : 1);
		}
		static Color Blend(int n, Func<int, float> time, Func<int, Color> value, float t)
		{
			if (n == 0) return Color.white;
			if (t <= time(0)) return value(0);
			for (int i = 1; i < n; i++)
				if (t <= time(i)) return Color.Lerp(value(i - 1), value(i), (t - time(i - 1)) / (time(i) - time(i - 1)));
			return value(n - 1);
		}
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
	}

	public static class Random
	{
		static System.Random rnd = new System.Random();
		/// <summary>
		/// NextDouble never returns 1, so the result never reaches max, while Unity's float Range
		/// may return max itself.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
	}

	public static class LayerMask
	{
		/// <summary>
		/// Only "Terrain2D" has a layer in this stub, and it is 8. Every other name gives -1,
		/// including built-in ones such as "Default", which Unity maps to 0.
		/// </summary>
		public static int NameToLayer(string name) => name == "Terrain2D" ? 8 : -1;
	}

	public class UnityException : Exception { }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum AndroidActivityIndicatorStyle { InversedLarge }
	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Touch? current;
		public static int touchCount => current.HasValue ? 1 : 0;
		/// <summary>
		/// The index is ignored, so any index returns the one touch when there is one; Unity throws
		/// for an index at or past touchCount.
		/// </summary>
		public static Touch GetTouch(int index) => current ?? throw new ArgumentException("Index out of bounds.");
	}
}
