/*
 * Copies GameSystemController state into the game canvas every frame: the speed slider, run timer,
 * start countdown text and colour, and jump distance. Start resolves each Text by its full path
 * under the root Canvas. It also zeroes the slider and hides the return button and the reset
 * texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class gameCanvasCtrl : MonoBehaviour {
    //ゲームシステムスクリプト
    private GameSystemController gsCtrl;
    //スピードスライダー
    private Slider spSlider;
    //タイマーテキスト
    private Text ALL_TIME_MIN;
    private Text ALL_TIME_SEC;
    private Text ALL_TIME_MIS;

    //カウントテキスト
    private Text START_CNT;

    //リセットテキスト
    private Text RESET_TEXT;
    private Text RESET_CNT;

    //ジャンプ距離カウント
    private Text JUMP_TEXT;
    //リターンボタン
    public GameObject returnButton;
    
	// Use this for initialization
	void Start () {
        gsCtrl = GameObject.Find("GameSystemController").GetComponent<GameSystemController>();
        //スピードスライダ
        spSlider = gameObject.GetComponentInChildren<Slider>();
        spSlider.value = 0;
        //現在走っている時間
        ALL_TIME_MIN = GameObject.Find("/Canvas/TimerMinText").GetComponent<Text>();
        ALL_TIME_SEC = GameObject.Find("/Canvas/TimerSecText").GetComponent<Text>();
        ALL_TIME_MIS = GameObject.Find("/Canvas/TimerMisText").GetComponent<Text>();

        //スタートカウント
        START_CNT = GameObject.Find("/Canvas/StartCntText").GetComponent<Text>();

        //リセットテキスト
        RESET_TEXT = GameObject.Find("/Canvas/ResetText").GetComponent<Text>();
        RESET_CNT = GameObject.Find("/Canvas/ResCntText").GetComponent<Text>();
        //ジャンプ距離
        JUMP_TEXT = GameObject.Find("/Canvas/JumpDistText").GetComponent<Text>();

        returnButton.SetActive(false);
        ReSetTextOnOFF(false);
	}
	
    // Update is called once per frame
	void Update () {
        StartCountCheck();
        // Speed is divided by 100, so a speed of 50 puts the slider at 0.5.
        spSlider.value = gsCtrl.Speed / 100;
        TimerAllSet();
        JumpSet();
	}

    /*--------------------------------------------------------------*/
    //走っている時間を表示
    void TimerAllSet()
    {
        // Example: a playTimer of 75.43 shows "01", "15" and "43"; minutes past 99 show three
        // digits.
        float allTime_M = Mathf.Floor(gsCtrl.playTimer / 60);
        float allTime_S = Mathf.Floor(gsCtrl.playTimer % 60);
        float allTime_mS = Mathf.Floor((gsCtrl.playTimer % 1) * 100);

        ALL_TIME_MIN.text = string.Format("{0:00}", allTime_M);
        ALL_TIME_SEC.text = string.Format("{0:00}", allTime_S);
        ALL_TIME_MIS.text = string.Format("{0:00}", allTime_mS);
    }

    //スタートカウントのテキスト管理
    void StartCountCheck()
    {
        START_CNT.text = gsCtrl.StartCount;
        START_CNT.color = gsCtrl.StartCountCol;
    }

    //ジャンプ距離タイマーのテキスト管理
    void JumpSet()
    {
        // The custom format pads and rounds, so 12.3456 shows "012.35m".
        JUMP_TEXT.text = gsCtrl.FlyingDist.ToString("000.00m");
    }

    //ResetTextをOnOFF
    void ReSetTextOnOFF(bool onoff)
    {
        // Only Start calls this, with false, so the reset texts start hidden.
        if (onoff)
        {
            RESET_TEXT.enabled = true;
            RESET_CNT.enabled = true;
        }
        else
        {
            RESET_TEXT.enabled = false;
            RESET_CNT.enabled = false;
        }
    }
}
