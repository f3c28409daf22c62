/*
 * Holds the state of one play session: tiered coin counts, score, play time, countdown text,
 * lives, speed, distance and movement flags, all read and written through public properties. Each
 * frame, Update runs two identical timers that keep a power-up flag on for 5 seconds after it is
 * raised, one for magnet and one for magic. A four-slot checkpoint table stores snapshots of play
 * time and coins. Start allocates that table, so checkPointSet and checkPointGet need Start to
 * have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSystemController : MonoBehaviour {

	//ゲームステータス(ゲーム進行状況)
	public enum State{
        INITIALIZE				//イニシャライズ
		,PLAYING				//ゲームプレイ
		,PAUSE					//ポーズ中
		,PAUSE_GIVEUP			//やめる押した後
		,PAUSE_CANCEL			//やめるキャンセル押した後
		,CLEAR					//クリア直後
		,CLEAR_EFFECT			//クリアエフェクト
		,RESULT					//リザルト画面
		,RESULT_RETRY			//リトライ押した後
		,RESULT_MENU			//トップメニューへ戻る
		,EVERY_PLAY_SHARE		//TwitterやFB投稿
		,ERROR_NETWORK			//ネットワークエラーが発生した場合
		,ERROR_NETWORK_RETRY	//ネットワークエラーでリトライする
		,ERROR_NETWORK_MENU		//ネットワークエラーでメニューに戻る
		,ERROR_ACCESS			//通信状態が不安定な場合
		,ERROR_ACCESS_RETRY		//通信状態が不安定な場合でリトライ
		,ERROR_ACCESS_MENU		//通信状態が不安定な場合でメニューに戻る
		,ERROR_CHEAT			//チートが発覚した場合
		,ERROR_CHEAT_MENU		//チート発覚した場合でメニューに戻る
		,MAINTENANCE			//メンテナンス中
		,MAINTENANCE_MENU		//メンテナンスでメニューに戻る
		,GAMEOVER				//ゲームオーバー
		,GAMEOVER_WAIT			//ゲームオーバー
		,GAMEOVER_RETRY			//リトライ押した後
		,GAMEOVER_MENU			//トップメニューへ戻る
		,STAMINA_ZERO			//スタミナ0
		,STAMINA_ZERO_MENU		//スタミナ0でメニューに戻る
		,RETURN_RETRY			//たまに戻る押した後
		,RETURN_MENU			//たまに戻る押した後
		,TITLE					//タイトル
	};

	//チェックポイント
	public struct CheckPoint{
		/// <summary>
		/// The struct lives inside the ChkPt array, so assignments like ChkPt[i].Coin = x change
		/// the element in place rather than a copy.
		/// </summary>
		public int		Coin;
		public int		CoinC;
		public int		CoinS;
		public int		CoinG;
		public float	CheckTime;
		public bool		Entry;
	};

	public State	state;		// 状態遷移

	public int			Coin { get; set; }			//取得コイン
	public int			CoinC { get; set; }			//コイン獲得量(銅)
	public int			CoinS { get; set; }			//コイン獲得量(銀)
	public int			CoinG { get; set; }			//コイン獲得量(金)
	public int			Score { get; set; }			//取得スコア
	
	public float		playTimer { get; set; }		//プレイ時間
	public string		StartCount { get; set; }		//スタートカウント文字
	public Color		StartCountCol { get; set; }	//スタートカウント色
	public string		ReStartCount { get; set; }	//リスタートカウント文字
	public Color		ReStartCountCol { get; set; }//リスタートカウント色
	
	public int			Life { get; set; }			//残機数
	public float		Speed { get; set; }			//飛行スピード
	public float		FlyingDist { get; set; }		//飛行距離

	public	bool		isMagnet { get; set; }		//マグネット遷移
	public	bool		isMagic { get; set; }		//マジック遷移

	public bool		LightFlg { get; set; }		//プレイヤー落下エフェクトフラグ
	public bool		PlayerReset { get; set; }	//プレイヤー位置補正フラグ
	public bool		UIReset { get; set; }		//UI位置補正フラグ
	public bool		GiveUpFlg { get; set; }		//やめる画面表示中フラグ

	public bool		DashFlg { get; set; }		//ダッシュできるかフラグ(飛行中はfalseで移動はできない)
	public bool		JumpFlg { get; set; }		//ジャンプできるかフラグ(飛行中はfalseでジャンプできない)
	public bool		ReverseFlg { get; set; }		//左スライドで反転する可能性があるフラグ(ダッシュしてればtrue、ジャンプはfalse)

	float		magnetTime;		//マグネットの時間
	enum magSW{
		INIT = 0,
		WAIT,
		LOOP,
		END
	};
	/// <summary>
	/// Starts at INIT, value 0, so the first Update clears isMagnet before the timer can run.
	/// </summary>
	magSW		magnetSw;

	float		magicTime;		//マジックの時間
	/// <summary>
	/// Never set in Start; it still begins at INIT because 0 is the enum's default.
	/// </summary>
	magSW		magicSw;

	/// <summary>
	/// Four slots, allocated in Start and filled by checkPointSet.
	/// </summary>
	public	CheckPoint[]	ChkPt;	//チェックポイント配列 (0~3)

	// Use this for initialization
	void Start () {
		magnetSw		= magSW.INIT;
		// Must come before checkPointInit, which loops over ChkPt.Length.
		ChkPt = new CheckPoint[4];
		checkPointInit();
	}
	
	// Update is called once per frame
    void Update () {
		magnetCtrl();
		magicCtrl();
	}

	void magnetCtrl(){
		// INIT clears the flag and moves to WAIT; WAIT starts a 5-second timer once isMagnet is
		// true; LOOP counts down and returns to INIT when time runs out. Raising the flag again
		// during LOOP does not restart the timer.
		switch(magnetSw){
		case magSW.INIT:
			isMagnet=false;
			magnetSw=magSW.WAIT;
			break;
		case magSW.WAIT:
			if(isMagnet){
                magnetTime = 5.0f;
				magnetSw=magSW.LOOP;
			}
			break;
		case magSW.LOOP:
			// Time.deltaTime is scaled, so setting timeScale to 0 freezes the countdown.
			magnetTime -= Time.deltaTime;
			// Clearing the flag during LOOP ends the effect on this same frame.
			if(!isMagnet){
				magnetTime=0.0f;
			}
			if(magnetTime <= 0.0f){
				isMagnet=false;
				magnetSw=magSW.INIT;
			}
			break;
		}
	}

	void magicCtrl(){
		switch(magicSw){
		case magSW.INIT:
			isMagic=false;
			magicSw=magSW.WAIT;
			break;
		case magSW.WAIT:
			if(isMagic){
                magicTime = 5.0f;
				magicSw=magSW.LOOP;
			}
			break;
		case magSW.LOOP:
			magicTime -= Time.deltaTime;
			if(!isMagic){
				magicTime=0.0f;
			}
			if(magicTime <= 0.0f){
				isMagic=false;
				magicSw=magSW.INIT;
			}
			break;
		}
	}

	//チェックポイント初期化
	public void checkPointInit(){
		//初期化
		for (int i = 0; i < ChkPt.Length; i++) {
			ChkPt[i].CheckTime	= 0.0f;
			ChkPt[i].Coin		= 0;
			ChkPt[i].CoinC		= 0;
			ChkPt[i].CoinS		= 0;
			ChkPt[i].CoinG		= 0;
			ChkPt[i].Entry		= false;
		}
	}

	//チェックポイントセット
	public void checkPointSet(int num){
		// Out-of-range slot numbers are ignored, so no snapshot is taken.
		if(num >= ChkPt.Length){
			return;
		}

		ChkPt[num].CheckTime	= playTimer;
		ChkPt[num].Coin			= Coin;
		ChkPt[num].CoinC		= CoinC;
		ChkPt[num].CoinS		= CoinS;
		ChkPt[num].CoinG		= CoinG;
		ChkPt[num].Entry		= true;

		Debug.Log("check num = " + num + " time = " + ChkPt[num].CheckTime + " coin = " + ChkPt[num].Coin);
		Debug.Log("CoinC = " + CoinC + " CoinS = " + CoinS + " CoinG = " + CoinG);

	}

	//チェックポイント取得
	public bool checkPointGet(){

		int _count	= 0;

		//最後のチェックポイントが通過したかどうか判定
		for (int i = 0; i < ChkPt.Length; i++) {
			if(ChkPt[i].Entry){
				_count++;
			}
		}

		//通過していたら
		if(_count == ChkPt.Length){
			return true;
		}

		return false;

	}

	//コインを半分にする
	public void coinDrop(){
		// Integer division rounds down. For example, CoinC 5, CoinS 3 and CoinG 1 become 2, 1 and
		// 0, so Coin becomes 3.
		CoinC	/= 2;
		CoinS	/= 2;
		CoinG	/= 2;
		// Coin is rebuilt from the three tiers, so any part of it that was not in a tier is lost.
		Coin	= CoinC + CoinS + CoinG;
	}
}
