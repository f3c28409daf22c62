/*
 * Reads trigger contacts on the player: checkpoints move the respawn point, the goal ends the
 * stage, dead zones restart at once, and staying on terrain over two seconds restarts too.
 */
using UnityEngine;

public class triCheck : MonoBehaviour {

	public bool			colFlg;			// 地面との接触判定フラグ

	public 	float		colTime;		// 地面との接触判定TIME


	public	GameObject	gameobjTop;		//  自機上部当たり判定当たり判定オブジェクト

	PlayerCtrlNew		PCNew;



	// Use this for initialization
	void Start () {
	
		colFlg = false;

		colTime = 0.0f;


		PCNew = this.gameObject.GetComponent< PlayerCtrlNew >();

	}


	void OnTriggerEnter2D(Collider2D col2d)     //  当たり判定
	{

		if ( col2d.CompareTag("terrainTag") == true ){

			colFlg = true;
		}else{
			colFlg = false;
		}
		// Any new contact resets the timer, and a non-terrain contact clears the flag, so only
		// unbroken terrain contact counts.
		colTime = 0.0f;



		if ( col2d.CompareTag("CheckPointTag") == true ){

			SoundManager.Instance.PlaySE(SOUNDNUMBER.CHECKPOINT);


			// Respawn is set 1.5 right and 1 up from the checkpoint.
			Vector3 tmpVec = col2d.transform.position + new Vector3( 1.5f , 1 , 0 );


			PCNew.ReStartPosSet( tmpVec );


		}



		if ( col2d.CompareTag("GoalTag") == true ){

			PCNew.GoalSet();
		}

	
		if ( col2d.CompareTag("Groundt") == true ){

			Debug.Log( " dead zone  !!" );

			PCNew.PlayerReStart();

		}


	}




	void OnTriggerStay2D(Collider2D col2d)     //  当たり判定
	{

		if ( PCNew.GetGoalFlg() == true ){
			return;
		}



		if ( colFlg == true ){
			
	
			colTime += Time.deltaTime;

			if ( colTime > 2.0f ){		//  地面と接触のままで リスタート　


				colFlg = false;
				Debug.Log( " player dead !!" );

				PCNew.PlayerReStart();
			
			}
		}





	}






}
