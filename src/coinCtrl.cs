using UnityEngine;

public class coinCtrl : MonoBehaviour {
    public GameSystemController gsCtrl;  
    public int coinKind;    //コインの種類(0:銅 1:銀 2:金)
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
            if (coinKind == 2) gsCtrl.CoinG++;
            else if (coinKind == 1) gsCtrl.CoinS++;
            else gsCtrl.CoinC++;
            Destroy(this.gameObject);
        }

    }

}
