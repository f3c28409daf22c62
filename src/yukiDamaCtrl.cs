/*
 * Rolling hazard held kinematic until the player is horizontally within distance, then released to
 * physics. FixedUpdate records its speed; once the time spent at 0.01 or slower adds up to over a
 * second, it spawns an effect and destroys itself.
 */
using UnityEngine;

public class yukiDamaCtrl : MonoBehaviour {




	private GameObject player;      //プレイヤー取得用

	public 	GameObject	darumaPar;		// 死亡エフェクト




	private Rigidbody2D r2d;		//  あたり判定構造体



	float		tamaSpd;		//　スピード値  システムが計算する
	int			tamaSW;			//  動作振り分け用パラメータ


	/// <summary>
	/// Total low-speed time; it is never reset, so separate pauses add up, for example 0.6 s plus
	/// 0.5 s exceeds 1.0.
	/// </summary>
	float tamaStop;

	public	float	distance = 5f;


	// Use this for initialization
	void Start () {
		
		player 		= GameObject.FindWithTag("Player");


		r2d = this.gameObject.GetComponent<Rigidbody2D>();		//  システムを取らえて停止させておく
		r2d.isKinematic = true;


		tamaSW = 0;

		tamaStop = 0;

		}
		
		// Update is called once per frame
		void Update (){

		StartYukidama();


	}



	/// <summary>
	///  雪玉のスタート
	/// </summary>
	public void StartYukidama(){

		if (!player) return;

		switch ( tamaSW ){
		case 0:

			Vector2 playerPos;

			Vector2 tamaPos = this.gameObject.transform.position;

			playerPos = player.transform.position;

			// tamaPosAtPlayerY takes the player's y, so only the horizontal gap is compared to distance.
			Vector2 tamaPosAtPlayerY = new Vector2( tamaPos.x , playerPos.y );



			if ( Vector2.Distance( playerPos  ,tamaPosAtPlayerY ) < distance ){

				r2d.isKinematic = false;

				tamaSW = 10;
			}

			break;

		case 10://  待機

			if ( tamaSpd <= 0.01f ){		//  止まってたら
				tamaStop += Time.deltaTime;
			}


			if ( tamaStop > 1.0f ){	

				GameObject par;
				float xpos = this.transform.position.x;
				float ypos = this.transform.position.y;

				par = Instantiate( darumaPar, new Vector3( xpos , ypos+1 , -11.0f ) ,          Quaternion.identity ) as GameObject;
				par.transform.eulerAngles = new Vector3( 307 , 264 , 2 );


				Destroy( this.gameObject );

			}



			break;

		}
	}


	void FixedUpdate(){
		tamaSpd = r2d.velocity.magnitude;
	}



}
