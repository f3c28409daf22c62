/*
 * Runs the player's side of a round and writes its results into the shared GameSystemController
 * found by name at Start. In INITIALIZE, Update counts down 3-2-1-GO, and the countdown itself
 * switches the state to PLAYING. In PLAYING, Update keeps the GO text until it fades, adds play
 * time, publishes speed, ground flags and airborne distance, and runs a 3-second restart countdown
 * while the reverse flag is set. PlayerReStart costs a life and returns the player to the saved
 * restart position, or sets GAMEOVER at zero lives. GoalSet switches to CLEAR only once.
 */
using UnityEngine;

/// <summary>
/// プレイヤー制御
/// スタートカウント、プレイ時間、速度、飛行距離、反転時のリスタート、残機を管理する
/// </summary>
public class PlayerCtrlNew : MonoBehaviour {

	GameSystemController	gsCtrl;
	Rigidbody2D				r2d;

	Vector3		reStartPos;		// リスタート位置
	bool		goalFlg;		// ゴールしたらtrue
	float		startTime;		// スタートカウント
	float		reStartTime;	// リスタートカウント
	float		terrainDist;	// 地面との距離
	float		oldPosX;		// 前フレームのX座標

	const float	START_COUNT		= 3.0f;		// スタートまでの秒数
	const float	GO_DISP_TIME	= 1.0f;		// GO表示の秒数
	const float	RESTART_COUNT	= 3.0f;		// 再スタートまでの秒数
	const float	GROUND_DIST		= 0.5f;		// 接地とみなす地面との距離

	void Start () {
		gsCtrl = GameObject.Find("GameSystemController").GetComponent<GameSystemController>();
		r2d = GetComponent<Rigidbody2D>();
		reStartPos = transform.position;
		oldPosX = transform.position.x;
		startTime = START_COUNT;
		goalFlg = false;
	}

	void Update () {
		switch (gsCtrl.state) {
		case GameSystemController.State.INITIALIZE:
			StartCountSet();
			break;
		case GameSystemController.State.PLAYING:
			// StartCountSet keeps running in PLAYING until startTime falls to -1, so that "GO!"
			// stays visible for one second and then turns transparent. After that the count text
			// is no longer updated.
			if (startTime > -GO_DISP_TIME) {
				StartCountSet();
			}
			gsCtrl.playTimer += Time.deltaTime;
			PlayerMoveSet();
			ReStartCountSet();
			break;
		}
	}

	//スタートカウント(3,2,1,GO)
	void StartCountSet () {
		startTime -= Time.deltaTime;
		if (startTime > 0.0f) {
			// Adding 1 before Floor makes the text show the whole seconds left, rounded up. For
			// example, startTime 2.4 gives Floor(3.4) = "3", and 0.5 gives "1".
			gsCtrl.StartCount = Mathf.Floor(startTime + 1.0f).ToString();
			gsCtrl.StartCountCol = Color.white;
		} else {
			gsCtrl.StartCount = "GO!";
			// The alpha becomes 0 once startTime drops below -GO_DISP_TIME, which hides "GO!"
			// without changing its text.
			gsCtrl.StartCountCol = (startTime > -GO_DISP_TIME) ? Color.white : new Color(1, 1, 1, 0);
			gsCtrl.state = GameSystemController.State.PLAYING;
		}
	}

	//速度・接地・飛行距離
	void PlayerMoveSet () {
		gsCtrl.Speed = r2d.velocity.magnitude;
		// The player counts as grounded while closer than 0.5 to the terrain. terrainDist starts
		// at 0, so the player reads as grounded until TerrainDistSet is called.
		bool ground = terrainDist < GROUND_DIST;
		gsCtrl.DashFlg = ground;
		gsCtrl.JumpFlg = ground;
		if (!ground) {
			// Only horizontal travel made while airborne is added. Abs makes backward movement
			// count as well.
			gsCtrl.FlyingDist += Mathf.Abs(transform.position.x - oldPosX);
		}
		// oldPosX is updated on every frame, grounded or not, so that ground movement is never
		// added at the next jump.
		oldPosX = transform.position.x;
	}

	//反転中のリスタートカウント
	void ReStartCountSet () {
		if (!gsCtrl.ReverseFlg) {
			return;
		}
		reStartTime -= Time.deltaTime;
		// When the 3 seconds set by RevOn run out, the player is restarted, which also clears the
		// reverse flag through RevOff.
		if (reStartTime <= 0.0f) {
			PlayerReStart();
			return;
		}
		// The text shows seconds and hundredths, taking the fractional part with % 1. For example,
		// 2.5 seconds left shows "2.50".
		gsCtrl.ReStartCount = string.Format("{0}.{1:00}", (int)reStartTime, (int)((reStartTime % 1) * 100));
	}

	void RevOn () {
		gsCtrl.ReverseFlg = true;
		reStartTime = RESTART_COUNT;
	}

	void RevOff () {
		gsCtrl.ReverseFlg = false;
		gsCtrl.ReStartCount = string.Empty;
	}

	void TerrainDistSet (float dist) {
		terrainDist = dist;
	}

	void HitAnimSet () {
		r2d.velocity = Vector2.zero;
	}

	public void ReStartPosSet (Vector3 pos) {
		reStartPos = pos;
	}

	public void GoalSet () {
		if (goalFlg || gsCtrl.state != GameSystemController.State.PLAYING) {
			return;
		}
		goalFlg = true;
		gsCtrl.state = GameSystemController.State.CLEAR;
	}

	public bool GetGoalFlg () {
		return goalFlg;
	}

	//残機を減らしてリスタート位置へ戻す(残機0でゲームオーバー)
	public void PlayerReStart () {
		// Nothing happens after the goal or outside PLAYING. This means a call after GAMEOVER
		// cannot take another life.
		if (goalFlg || gsCtrl.state != GameSystemController.State.PLAYING) {
			return;
		}
		// The reverse flag and countdown are cleared first, so ReStartCountSet stops counting on
		// the next frame.
		RevOff();
		gsCtrl.Life--;
		gsCtrl.coinDrop();
		// With one life left, Life drops to 0 and the state becomes GAMEOVER. In that case the
		// player is not moved back.
		if (gsCtrl.Life <= 0) {
			gsCtrl.state = GameSystemController.State.GAMEOVER;
			return;
		}
		transform.position = reStartPos;
		// Resetting oldPosX together with the position keeps the jump back to the restart point
		// from being counted as flight distance.
		oldPosX = reStartPos.x;
		r2d.velocity = Vector2.zero;
	}
}
