/*
 * Follows the player: each frame the position moves 93% of the way toward the player plus offset
 * (8, 4), with z fixed at -15.
 */
using UnityEngine;

public class targetMove : MonoBehaviour {

	GameObject		target;
	Vector3			tpos;


	// Use this for initialization
	void Start () {
	
		target = GameObject.FindWithTag( "Player" );
	}
	
	// Update is called once per frame
	void Update () {
	
		if ( target == null )	return;

		tpos	= target.transform.position;

		tpos +=  new Vector3( 8.0f , 4.0f , 0.0f );



		Vector3 p	= Vector3.Lerp(  tpos, this.transform.position, 0.07f );

		transform.position = new Vector3( p.x,  p.y , -15f );

	}
}
