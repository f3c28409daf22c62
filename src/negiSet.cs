/*
 * A pickup: when a Player-tagged object enters its trigger, it plays a sound, attaches an effect
 * to the player, sets the controller's isMagic flag and destroys itself.
 */
using UnityEngine;

public class negiSet : MonoBehaviour {

	GameSystemController gsCtrl;


	public GameObject eff;

	// Use this for initialization
	void Start () {
	
		gsCtrl = GameObject.Find( "GameSystemController" ).GetComponent< GameSystemController >();

	}
	
	// Update is called once per frame
	void Update () {
		
	}




	void effInstant( Transform parent ){
		GameObject obj = GameObject.Instantiate( eff );
		if ( parent != null ){
			obj.transform.parent					= parent;
		}
		// Local values are set after parenting, so the effect sits at the parent's origin.
		obj.transform.localPosition			= Vector3.zero;	
		obj.transform.localRotation			= Quaternion.Euler( 0,0,0 );
		obj.transform.localScale				= Vector3.one;	
	}


	//  当たり判定
	void OnTriggerEnter2D( Collider2D other ){

		if ( other.gameObject.tag == "Player" ){

			SoundManager.Instance.PlaySE(SOUNDNUMBER.MITEM);

			effInstant( other.gameObject.transform );

			gsCtrl.isMagic = true;
			Destroy( this.gameObject );
		}
	}


}
