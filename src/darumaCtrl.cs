/*
 * Handles the player hitting this object. It plays the YUKIHIT sound, spawns darumaPar one unit
 * above itself at z -11 with a fixed rotation, and starts the YureCam shake. It then sends
 * HitAnimSet to the player and destroys itself.
 */
using UnityEngine;

public class darumaCtrl : MonoBehaviour {
    public GameObject darumaPar;
    private camVib camVibObj;
    
	// Use this for initialization
	void Start () {
        // The YureCam object needs a camVib component, which vibOn is called on at each hit.
        camVibObj = GameObject.Find("YureCam").GetComponent<camVib>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            SoundManager.Instance.PlaySE(SOUNDNUMBER.YUKIHIT);

            float pos_x = this.transform.position.x;
            float pos_y = this.transform.position.y;

            // 作成する雪玉パーティクルオブジェクトの初期設定
            GameObject par = Instantiate(darumaPar, new Vector3(pos_x, pos_y + 1.0f, -11.0f), Quaternion.identity) as GameObject;
            par.transform.eulerAngles = new Vector3(307f, 264f, 2f);
			camVibObj.vibOn();
            
            other.gameObject.SendMessage("HitAnimSet");

            Destroy(this.gameObject);
        }
    }
}
