/*
 * StageStart logs a message and loads scene sc1.
 */
using UnityEngine;

public class title : MonoBehaviour {

	public void StageStart(){
		Debug.Log( "Stage Start ****" );

		Application.LoadLevel( "sc1" );

	}
}
