/*
 * Reports this checkpoint's index to GameSystemController the first time a Player-tagged collider
 * enters its trigger.
 */
using UnityEngine;

public class chkPointCtrl : MonoBehaviour {
    private GameSystemController gsCtrl;
    private bool isCHKPT;
    public int chknum;

	// Use this for initialization
	void Start () {
        gsCtrl = GameObject.Find("GameSystemController").GetComponent<GameSystemController>();
        isCHKPT = false;
	    // Indices outside 0 to 3 are reset to 0, so for example 5 reports checkpoint 0.
	    if(chknum < 0 || chknum >= 4){
            chknum = 0;
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
       
    void OnTriggerEnter2D(Collider2D coll){
        // isCHKPT stops later entries from reporting the checkpoint again.
        if (coll.gameObject.CompareTag("Player") && !isCHKPT){
            gsCtrl.checkPointSet(chknum);
            isCHKPT = true;
        }
    }
}
