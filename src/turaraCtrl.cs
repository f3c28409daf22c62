/*
 * Falling hazard run as a small state machine: Init passes to Loop, and Loop waits until the
 * player is horizontally within ON_DIST, then plays a sound, starts the swing animation and lets
 * physics drop it. In Move it is destroyed once it leaves a Groundt trigger. Touching the player
 * spawns an effect, shakes the camera, sends HitAnimSet and destroys it.
 */
using UnityEngine;

public class turaraCtrl : MonoBehaviour {


	public Animator 	tuanm;

	public GameObject	player;


	public float 		ON_DIST;		// 起動作動距離


	public 	GameObject	turaraPar;		// 死亡エフェクト

	camVib				camVibObj;		// 衝突時のカメラ振動


	// 動作用の定数.
	enum turaraSW{
		Init				= 0,		//  初期化
		Loop,							//  ループ時
		Move,							//  動く瞬間
		Wait,							//  待機  (！使用されず)
		End,							//　終了
	};


	float dist;			// プレイヤーとの距離


	turaraSW tsw;


	bool	ground_flg;			//  地面に触れた時にtrue


	// Use this for initialization
	void Start () {
	
		player = GameObject.FindWithTag( "Player" );

		camVibObj = GameObject.Find( "YureCam" ).GetComponent< camVib > ();



		tsw = turaraSW.Init;

		ground_flg = false;
	}
	
	// Update is called once per frame
	void Update () {
		

		switch ( tsw ){
		case turaraSW.Init:
			tsw = turaraSW.Loop;
			break;

		
		case turaraSW.Loop:							//  ループ時
			if ( PlayerPosChk() ){
				SoundManager.Instance.PlaySE(SOUNDNUMBER.TURARA);
				tuanm.SetBool( "SWING" , true );			//  流す

				tsw = turaraSW.Move;


				GetComponent<Rigidbody2D>().isKinematic = false;

			}

			break;
		case turaraSW.Move:
			if ( ground_flg == true ){

				Destroy( this.gameObject );
			}
			break;

		case turaraSW.Wait:		//  未使用
			break;


		}



	}





	//  プレイヤーとの距離を計算する
	//  戻り値   true はワーニング発信
	bool PlayerPosChk(){


		Vector2 playerPos;

		// turaraPos takes the player's y, so the distance is only the horizontal gap; for example, x 10
		// against player x 4 gives 6.
		Vector2 turaraPos = new Vector2( transform.position.x , player.transform.position.y );
		playerPos = new Vector2( player.transform.position.x , player.transform.position.y );

		dist = Vector2.Distance( playerPos , turaraPos);

		if ( dist < ON_DIST ){
			return( true );
		}

		return( false );
	}




	void OnTriggerExit2D(Collider2D coll) {

		if ( coll.gameObject.CompareTag("Groundt") ){
			ground_flg = true;
		}
	}




	//  プレーヤーに触れた時
	void OnTriggerEnter2D(Collider2D other){

		GameObject par;

		if ( other.gameObject.tag == "Player" ){
			
			SoundManager.Instance.PlaySE(SOUNDNUMBER.YUKIHIT);

			float xpos = this.transform.position.x;
			float ypos = this.transform.position.y;

			// The effect is placed one unit above, at z -11, then given a fixed rotation.
			par = Instantiate( turaraPar, new Vector3( xpos , ypos+1 , -11.0f ) ,          Quaternion.identity ) as GameObject;

			par.transform.eulerAngles = new Vector3( 307 , 264 , 2 );


			camVibObj.vibOn();



			// SendMessage requires the receiver to have HitAnimSet, otherwise Unity logs an error.
			other.gameObject.SendMessage( "HitAnimSet")	; //  アニメ開始

			Destroy( this.gameObject );
		}
	}







}
