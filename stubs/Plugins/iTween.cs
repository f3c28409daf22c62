// Replacement for the outside iTween library: MoveTo moves an object to a position over a time (at once for 0).
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float duration, elapsed;

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		if (time <= 0) { target.transform.position = position; return; }
		var tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = position;
		tween.duration = time;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		transform.position = Vector3.Lerp(from, to, elapsed / duration);
		if (elapsed >= duration) Destroy(this);
	}
}
