/*
 * Counts frames while startFlgSet is called, shows the count and a gauge, and loads scene sc1 at
 * 180.
 */
using UnityEngine;
using UnityEngine.UI;

public class mainCheck : MonoBehaviour {
	
	
	bool	startFlg;
	int startCount;



	public Text		tex2;
	public Image	imgGS;


	// Use this for initialization
	void Start () {
		startFlg = false;
		startCount = 0;
	}
	
	// Update is called once per frame
	void Update () {

		if ( startFlg ){
			startCount++;
		}else{
			startCount = 0;
		}

		if ( startCount >= 180 ){
			Debug.Log( " game start");

			Application.LoadLevel("sc1");

			Destroy( this );


		}

		tex2.text = startCount.ToString ();
		imgGS.fillAmount = ((float)startCount) / 180;	



		// Cleared each frame, so startFlgSet must be called every frame; one missed frame resets
		// the count to zero.
		startFlg = false;
	}



	public void startFlgSet(){
		startFlg = true;
	}



}
