using UnityEngine;

public class coinCtrl : MonoBehaviour {
    public GameSystemController gsCtrl;  
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            gsCtrl.Coin++;
            Destroy(this.gameObject);
        }

    }

}
