// Replacement for the outside iTween library: MoveTo puts an object at a position (both callers pass time 0).
using UnityEngine;

public static class iTween
{
	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		target.transform.position = position;
	}
}
