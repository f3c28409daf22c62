// Stand-in for the Unity engine: plain parts with no engine behind them (sound, particles, camera,
// animation, meshes, 2D physics bodies and colliders), and the one ray cast the scripts make.

namespace UnityEngine
{
	public class Sprite : Object { }
	public class Mesh : Object { }
	public class MeshFilter : Component { }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		float startedAt = -1;
		public void Play() { startedAt = Time.realtimeSinceStartup; }
		public void Stop() { startedAt = -1; }
		public bool isPlaying => clip != null && startedAt >= 0 && (loop || Time.realtimeSinceStartup - startedAt < clip.length);
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 10f;
	}

	public class Animator : Behaviour
	{
		public void SetBool(string name, bool value) { }
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 velocity;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}
	public class BoxCollider2D : Collider2D { }
	public class CircleCollider2D : Collider2D { }

	public class Collision2D
	{
		public Collider2D collider;
		public Collision2D(Collider2D collider) { this.collider = collider; }
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
	}

	public static class Physics2D
	{
		// The nearest collider on a layer in the mask along the ray; its object's position is where the ray meets it.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float len = direction.magnitude;
			if (len == 0) return best;
			Vector2 dir = direction * (1 / len);
			foreach (var go in Engine.SceneObjects(false))
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				var col = go.GetComponent<Collider2D>();
				if (col == null || !col.enabled) continue;
				Vector2 d = (Vector2)go.transform.position - origin;
				float t = d.x * dir.x + d.y * dir.y;
				if (t < 0 || t > distance || (best.collider != null && t >= best.distance)) continue;
				best = new RaycastHit2D { collider = col, point = origin + dir * t, distance = t };
			}
			return best;
		}
	}
}
