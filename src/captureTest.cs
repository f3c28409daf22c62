/*
 * Shows the first touch's phase in ttex and calls captureCtrl.CaptureScreen when that touch
 * begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class captureTest : MonoBehaviour {
    public Text ttex;
	// Use this for initialization
	void Start () {
	
	}
	
    // Update is called once per frame
	void Update () {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);		//タッチした指の情報を取得

            // Only touch index 0 is read. Stationary or cancelled phases leave the text unchanged.
            if (touch.phase == TouchPhase.Began)
            {
                captureCtrl.CaptureScreen( this );
                ttex.text = "began";
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                ttex.text = "move";
            }
            else if (touch.phase == TouchPhase.Ended)			//指が離れた場合
            {
                ttex.text = "end";
            }
        }
	}
}
