using UnityEngine;
using UnityEngine.UI;

public class coinSet : MonoBehaviour {
    public GameSystemController gsCtrl;
    public Text coinText;
    public Text rcoinText;

	// Use this for initialization
	void Start () {
        gsCtrl = GameObject.Find("GameSystemController").GetComponent<GameSystemController>();
	}
	
	// Update is called once per frame
	void Update () {
        coinText.text = gsCtrl.Coin.ToString();
        rcoinText.text = gsCtrl.Coin.ToString();
	}
}
