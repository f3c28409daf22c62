/*
 * Drives the in-stage HUD and every post-stage dialog by reading GameSystemController's state once
 * per frame in Update and reacting to it. Each frame it refreshes the timer, coin, life, speed,
 * distance and minimap displays, grows and shrinks dialogs by scale, and moves the shared state on
 * when buttons are pressed. Server work runs as coroutines on the HttpConnector component and is
 * polled each frame through httpConnectPhase, which is set back to 0 whenever a sequence ends or a
 * new one must begin. On a clear, the client fetches server time, posts an encrypted result, reads
 * back rankings and stamina, then plays a frame-by-frame score tally before the result dialog is
 * complete. Game-over, retry and menu paths fade the screen and then load a scene chosen from the
 * stage number kept in the static UserData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// Expects SeSet and HttpConnector components on the same GameObject and the named hierarchy under
/// CanvasGameUI, because Start resolves them with GetComponent and GameObject.Find and uses them
/// without null checks; the inspector-assigned result_* fields and the Life array must also be set.
/// </summary>
public class UIController : MonoBehaviour
{
	/// <summary>
	/// Holder with only static fields for the player id, stage number, running result score, server
	/// rankings and new-record flags; being static, the values outlive this component and scene
	/// loads, and Start rewrites all of them on each load except Id, which it rewrites only when
	/// the preference is non-empty.
	/// </summary>
	private struct UserData{
		public static string	Id;
		public static int		StgType;
		public static int		Stamina;
		public static int		Score;
		public static int		RankTotal;
		public static int		RankTime;
		public static int		RankDistance;
		public static bool		NewTotalFlg;
		public static bool		NewTimeFlg;
		public static bool		NewDistanceFlg;
	}

	/// <summary>
	/// Shared game state: Update and the button handlers both write gsc.state, and the next frame's
	/// switch in Update runs whatever case was set last.
	/// </summary>
	private GameSystemController gsc;
	/// <summary>
	/// State to go back to when the access or network error dialog's retry button is used; the
	/// failing branch saves it just before switching to the error state.
	/// </summary>
	private GameSystemController.State preState;
	private SeSet ssc;

	/// <summary>
	/// One connector is reused for every request and its state is polled from Update, so only one
	/// request is followed at a time; each new request is preceded by setUp, called with 30f for
	/// most calls and 5f for the game-over report.
	/// </summary>
	private HttpConnector serv;
	private string serverTime;
	/// <summary>
	/// Last coroutine started on serv, kept so a TIMEOUT branch can stop it with StopCoroutine.
	/// </summary>
	private System.Collections.IEnumerator coroutine;
	/// <summary>
	/// Step counter shared by every network sequence and by the GAMEOVER timing in Update; 0 means
	/// start, and branches reset it to 0 when they end or switch state, so the next state runs its
	/// own sequence from the top.
	/// </summary>
	private int httpConnectPhase;

	private FadeCtrl	fadeCtrl;

	/// <summary>
	/// Clear scoring starts from BasePoint, loses TimeRate per whole second of play, and gains the
	/// coin rates per gold, silver and bronze coin, LifeRate per remaining life and JumpRate per
	/// unit of reduced flying distance; GetCoinRate points make one reward coin.
	/// </summary>
	private const int BasePoint = 50000;
	private const int CoinGRate = 30;
	private const int CoinSRate = 20;
	private const int CoinCRate = 10;
	private const int LifeRate = 100;
	private const int JumpRate = 10;
	private const int TimeRate = 100;
	private const int GetCoinRate = 1000;
	/// <summary>
	/// Divisor applied to the raw flying distance before it is displayed or scored, see
	/// getFlyingDistDivRate.
	/// </summary>
	private const float JumpDivRate = 3;

	/// <summary>
	/// Life icons indexed 0 to 2; LifeToggleOff starts at index 2, so the array needs at least
	/// three entries.
	/// </summary>
	public GameObject[] Life;

	private Text			minute_text;
	private Text			second_text;
	private Text			mirisecond_text;
	private Text			coin_gold_text;
	private Text			coin_silver_text;
	private Text			coin_bronze_text;
	private Image			dash_button;
	private Image			jump_button;
	private Text			distance_text;
	private Slider			speed_slider;
	private Image			bg_dialog;
	private Image			pause_dialog;
	private Text			pause_label;
	public  Image			result_dialog;
	public	Image			result_dialog_dummy;
	public	Image			result_dialog_middle_border;
	public	Image			result_dialog_bottom_border;
	public	Image			result_meta_header;
	public	GameObject		result_header_container;
	public	Text			result_title_text;
	public	Text			result_clear_time_label;
	public	GameObject		result_clear_time_container;
	public	Text			result_minute_text;
	public	Text			result_second_text;
	public	Text			result_mirisecond_text;
	public	GameObject		result_clear_time_score_container;
	public	Text			result_clear_time_score_text;
	public	GameObject		result_clear_time_new_label;
	public	Text			result_distance_label;
	public	GameObject		result_distance_container;
	public	Text			result_distance_text;
	public	GameObject		result_distance_score_container;
	public	Text			result_distance_score_text;
	public	GameObject		result_distance_new_label;
	public	Image			result_coin_gold_label;
	public 	GameObject		result_coin_gold_container;
	public	Text			result_coin_gold_text;
	public	GameObject		result_coin_gold_score_container;
	public	Text			result_coin_gold_score_text;
	public	GameObject		result_coin_gold_new_label;
	public	Image			result_coin_silver_label;
	public 	GameObject		result_coin_silver_container;
	public	Text			result_coin_silver_text;
	public	GameObject		result_coin_silver_score_container;
	public	Text		result_coin_silver_score_text;
	public	GameObject		result_coin_silver_new_label;
	public	Image			result_coin_bronze_label;
	public 	GameObject		result_coin_bronze_container;
	public	Text			result_coin_bronze_text;
	public	GameObject		result_coin_bronze_score_container;
	public	Text		result_coin_bronze_score_text;
	public	GameObject		result_coin_bronze_new_label;
	public	Image			result_life_label;
	public	GameObject	result_life_container;
	public	Text			result_life_text;
	public	GameObject		result_life_score_container;
	public	Text		result_life_score_text;
	public	GameObject		result_life_new_label;
	public	Text			result_total_score_label;
	public 	GameObject		result_total_score_container;
	public	Text			result_total_score_text;
	public	GameObject		result_total_score_new_label;
	public	Text			result_get_coin_label;
	public 	GameObject		result_get_coin_container;
	public	Text			result_get_coin_score_text;
	public	GameObject		result_get_coin_new_label;
	public	Text			result_total_ranking_label;
	public 	GameObject		result_total_ranking_container;
	public	Text			result_total_ranking_text;
	public	GameObject		result_total_ranking_new_label;
	public	Text			result_time_ranking_label;
	public 	GameObject		result_time_ranking_container;
	public	Text			result_time_ranking_text;
	public	GameObject		result_time_ranking_new_label;
	public	Text			result_distance_ranking_label;
	public 	GameObject		result_distance_ranking_container;
	public	Text			result_distance_ranking_text;
	public	GameObject		result_distance_ranking_new_label;
	public	Image			result_img_logo;
	public	Image			result_img_miku;
	public	GameObject		social_button_container;
	public	GameObject		result_footer_container;
	public Image		    result_watch_ad_button;
    public Image			result_retry_button;
	public Image			result_menu_button;
	private Image			error_network_dialog;
	private Image			error_access_dialog;
	private Image			error_cheat_dialog;
	private Text			error_cheat_label;
	private Image			maintenance_dialog;
	private Image 			gameover_bg;
	private Text[] 			gameover_label;
	private Image 			gameover_dialog;
	private Image			gameover_retry_button;
	private Image			stamina_zero_dialog;

	/// <summary>
	/// Number of PopCalc calls a dialog takes to go from scale 0 to 1 or back; for example 10 gives
	/// steps of 0.1 per frame.
	/// </summary>
	public float	dialogPopFrame;
	/// <summary>
	/// Frames waited before each timed step of the clear tally and before the footer appears in
	/// RESULT.
	/// </summary>
	public float	resultDispWaitFrame;
	/// <summary>
	/// Only seeds resultWaitFrame in Start; the CLEAR case replaces it with resultDispWaitFrame
	/// before the tally starts.
	/// </summary>
	public float	resultCalcWaitFrame;
	/// <summary>
	/// Frame count within one count-up; it sets the step size as ceil(calcCount / 5) squared and
	/// goes back to 1 when a count-up finishes.
	/// </summary>
	private int		calcCount;
	/// <summary>
	/// Frames a stamped number takes to shrink from scale 10 to 1, since each frame subtracts 9
	/// divided by this value.
	/// </summary>
	public float	resultStampWaitFrame;
	private float	resultWaitFrame;
	public float	gameoverTextDispWaitFrame;
	/// <summary>
	/// Frames the GAMEOVER state waits after all labels appear before switching to GAMEOVER_WAIT.
	/// </summary>
	public float	gameoverDialogDispWaitFrame;
	/// <summary>
	/// Countdown for the GAMEOVER state; Start does not set it, so it begins at 0 and the labels
	/// appear on the first GAMEOVER frame.
	/// </summary>
	private float	gameoverWaitFrame;
	/// <summary>
	/// Set only by OnClickSkipScoreCalc during CLEAR_EFFECT and not cleared again in this
	/// component, so once set it zeroes every later wait, finishes count-ups in one step and snaps
	/// stamp scales to 1.
	/// </summary>
	private bool	effectSkipFlg = false;

	/// <summary>
	/// False until the first Update finishes, so a pause event arriving before then does not open
	/// the pause dialog.
	/// </summary>
	private bool devicePauseChkFlg = false;

	private GameObject 		StartObj;	// Start Position Object
	private GameObject 		GoalObj;	// Goal Position Object
	private Slider			map_slider;		// Minimap Slider
	private Image			map_frame;		// Minimap Frame
	private Image			map_star;		// Minimap Star
	private float			CHStartPosX;	// Start Position X Value
	private float			CHGoalPosX;		// The distance and the start position to the goal position
	private Image			dash_bar_fill;	// Bar graph operations
	private Gradient		dash_gradient;	// Gradation processing
	private GradientColorKey[] dash_color_keys;	// Gradation processing
	private GradientAlphaKey[] dash_alpha_keys;	// Gradation processing
	private Text			count_down_start_text;	// Start Count Down
	private GameObject 		count_down_restart;			// Restart Count Down Object
	private Text			count_down_restart_label;	// Restart Label  Object
	private Text 			count_down_restart_second_text;	// Restart Label 1
	private Text			count_down_restart_mirisecond_text;	// Restart Label 2
	/// <summary>
	/// Current step of clearEffect; it starts at INITIALIZE and each case only moves it forward.
	/// </summary>
	private ClearEffectState clearEffectState;

	/// <summary>
	/// Steps of the clear tally. For most items the run is label, value, counted score, then a
	/// new-record mark. The transitions written in clearEffect, not the declared order, decide the
	/// sequence: DISP_MIDDLE_BORDER, for instance, runs right after DISP_LIFE_SCORE_NEW although it
	/// is declared later.
	/// </summary>
	public enum ClearEffectState
	{
		INITIALIZE,
		DISP_LABEL_HEADER,
		DISP_LABEL_TIME,
		DISP_TIME,
		DISP_TIME_SCORE,
		DISP_TIME_NEW,
		DISP_LABEL_DISTANCE,
		DISP_DISTANCE,
		DISP_DISTANCE_SCORE,
		DISP_DISTANCE_NEW,
		DISP_LABEL_COIN_GOLD,
		DISP_COIN_GOLD,
		DISP_COIN_GOLD_SCORE,
		DISP_COIN_GOLD_NEW,
		DISP_LABEL_COIN_SILVER,
		DISP_COIN_SILVER,
		DISP_COIN_SILVER_SCORE,
		DISP_COIN_SILVER_NEW,
		DISP_LABEL_COIN_BRONZE,
		DISP_COIN_BRONZE,
		DISP_COIN_BRONZE_SCORE,
		DISP_COIN_BRONZE_NEW,
		DISP_LABEL_LIFE,
		DISP_LIFE,
		DISP_LIFE_SCORE,
		DISP_LIFE_SCORE_NEW,
		DISP_LABEL_TOTAL_SCORE,
		DISP_TOTAL_SCORE,
		DISP_TOTAL_SCORE_NEW,
		DISP_LABEL_GET_COIN,
		DISP_GET_COIN,
		DISP_GET_COIN_NEW,
		DISP_MIDDLE_BORDER,
		DISP_LABEL_TOTAL_RANKING,
		DISP_TOTAL_RANKING,
		DISP_TOTAL_RANKING_NEW,
		DISP_BOTTOM_BORDER,
		DISP_LABEL_TIME_RANKING,
		DISP_TIME_RANKING,
		DISP_TIME_RANKING_NEW,
		DISP_LABEL_DISTANCE_RANKING,
		DISP_DISTANCE_RANKING,
		DISP_DISTANCE_RANKING_NEW,
		SLIDE_LEFT_DIALOG,
		END,
	}
	
	/// <summary>
	/// Caches components and UI references, resets gsc's score, coins and life, hides every dialog
	/// and result element, and seeds UserData. SetUILabel, MiniMapInit and BarGraInit run before
	/// the dialog lookups, so they may only rely on objects found above them.
	/// </summary>
	void Start()
	{
		gsc = GameObject.Find("GS/GameSystemController").GetComponent<GameSystemController>();
		ssc = gameObject.GetComponent<SeSet>();
		serv = gameObject.GetComponent<HttpConnector>();

		httpConnectPhase = 0;
		serverTime = string.Empty;
		
		fadeCtrl = GameObject.Find("CanvasGameUI/DialogContainer/Fade").GetComponent<FadeCtrl>();
		minute_text = GameObject.Find("CanvasGameUI/TimeContainer/Minute").GetComponent<Text>();
		second_text = GameObject.Find("CanvasGameUI/TimeContainer/Second").GetComponent<Text>();
		mirisecond_text = GameObject.Find("CanvasGameUI/TimeContainer/MiriSecond").GetComponent<Text>();
		coin_gold_text = GameObject.Find("CanvasGameUI/CoinContainer/LabelCoinGold").GetComponent<Text>();
		coin_silver_text = GameObject.Find("CanvasGameUI/CoinContainer/LabelCoinSilver").GetComponent<Text>();
		coin_bronze_text = GameObject.Find("CanvasGameUI/CoinContainer/LabelCoinBronze").GetComponent<Text>();
		distance_text = GameObject.Find("CanvasGameUI/DistanceContainer/Distance").GetComponent<Text>();
		dash_button = GameObject.Find("CanvasGameUI/BtnDash/BtnDashPush").GetComponent<Image>();
		jump_button = GameObject.Find("CanvasGameUI/BtnJump/BtnJumpPush").GetComponent<Image>();
		// Dash and jump highlights start hidden; DashJumpBtnToggle then mirrors gsc.DashFlg and
		// gsc.JumpFlg every frame.
		dash_button.gameObject.SetActive(false);
		jump_button.gameObject.SetActive(false);
		speed_slider = GameObject.Find("CanvasGameUI/DashBar").GetComponent<Slider>();
		speed_slider.value = 0;

		// The run's counters live on GameSystemController and are zeroed here with three lives,
		// matching the three Life icons and the "/3" shown on the result.
		gsc.Score = 0;
		gsc.Coin = 0;
		gsc.CoinC = 0;
		gsc.CoinS = 0;
		gsc.CoinG = 0;
		gsc.Life = 3;
		
		SetUILabel();
		MiniMapInit();
		BarGraInit();

		bg_dialog = GameObject.Find("CanvasGameUI/DialogContainer/DialogBackground").GetComponent<Image>();
		pause_dialog = GameObject.Find("CanvasGameUI/DialogContainer/PauseDialog").GetComponent<Image>();
		pause_label = GameObject.Find("CanvasGameUI/DialogContainer/PauseDialog/LabelPause").GetComponent<Text>();
		error_network_dialog = GameObject.Find("CanvasGameUI/DialogContainer/ErrorNetworkDialog").GetComponent<Image>();
		error_access_dialog = GameObject.Find("CanvasGameUI/DialogContainer/ErrorAccessDialog").GetComponent<Image>();
		error_cheat_dialog = GameObject.Find("CanvasGameUI/DialogContainer/ErrorCheatDialog").GetComponent<Image>();
		error_cheat_label = GameObject.Find("CanvasGameUI/DialogContainer/ErrorCheatDialog/LabelErrorCheat").GetComponent<Text>();
		maintenance_dialog = GameObject.Find("CanvasGameUI/DialogContainer/MaintenanceDialog").GetComponent<Image>();
		stamina_zero_dialog = GameObject.Find("CanvasGameUI/DialogContainer/StaminaZeroDialog").GetComponent<Image>();
		gameover_dialog = GameObject.Find("CanvasGameUI/DialogContainer/GameOverDialog").GetComponent<Image>();
		gameover_retry_button = GameObject.Find("CanvasGameUI/DialogContainer/GameOverDialog/BtnGameOverRetry").GetComponent<Image>();
		gameover_bg = GameObject.Find("CanvasGameUI/GameOver/GameOverBackground").GetComponent<Image>();
		gameover_bg.gameObject.SetActive(false);
		// Eight game-over labels are found by the suffixes 0 to 7 and stay hidden until the
		// GAMEOVER state reveals them.
		gameover_label = new Text[8];
		for (int i = 0; i < gameover_label.Length; i++){
			gameover_label[i] = GameObject.Find("CanvasGameUI/GameOver/LabelGameOver" + i).GetComponent<Text>();
			gameover_label[i].gameObject.SetActive(false);
		}
		bg_dialog.gameObject.SetActive(false);

		resultWaitFrame = resultCalcWaitFrame;
		calcCount = 1;
		effectSkipFlg = false;
		// Elements revealed through PopCalc start at x scale 0 with y and z at 1; PopCalc clamps
		// each axis to 0..1, so y and z stay at 1 while x grows.
		result_meta_header.transform.localScale = new Vector3(0f, 1f, 1f);
		result_meta_header.gameObject.SetActive(false);
		result_header_container.SetActive(false);
		result_clear_time_label.gameObject.SetActive(false);
		result_clear_time_container.SetActive(false);
		result_clear_time_score_container.SetActive(false);
		result_clear_time_new_label.SetActive(false);
		result_distance_label.gameObject.SetActive(false);
		result_distance_container.SetActive(false);
		result_distance_score_container.SetActive(false);
		result_distance_new_label.SetActive(false);
		result_coin_gold_label.gameObject.SetActive(false);
		result_coin_gold_container.SetActive(false);
		result_coin_gold_score_container.SetActive(false);
		result_coin_gold_new_label.SetActive(false);
		result_coin_silver_label.gameObject.SetActive(false);
		result_coin_silver_container.SetActive(false);
		result_coin_silver_score_container.SetActive(false);
		result_coin_silver_new_label.SetActive(false);
		result_coin_bronze_label.gameObject.SetActive(false);
		result_coin_bronze_container.SetActive(false);
		result_coin_bronze_score_container.SetActive(false);
		result_coin_bronze_new_label.SetActive(false);
		result_life_label.gameObject.SetActive(false);
		result_life_container.SetActive(false);
		result_life_score_container.SetActive(false);
		result_life_new_label.SetActive(false);
		// Stamped numbers start at ten times their size and shrink to 1 during clearEffect.
		result_total_score_text.rectTransform.localScale = new Vector3(10f, 10f, 10f);
		result_total_score_label.gameObject.SetActive(false);
		result_total_score_container.SetActive(false);
		result_total_score_new_label.SetActive(false);
		result_get_coin_score_text.rectTransform.localScale = new Vector3(10f, 10f, 10f);
		result_get_coin_label.gameObject.SetActive(false);
		result_get_coin_container.SetActive(false);
		result_get_coin_new_label.SetActive(false);
		result_total_ranking_text.rectTransform.localScale = new Vector3(10f, 10f, 10f);
		result_total_ranking_label.gameObject.SetActive(false);
		result_total_ranking_container.SetActive(false);
		result_total_ranking_new_label.SetActive(false);
		result_time_ranking_text.rectTransform.localScale = new Vector3(10f, 10f, 10f);
		result_time_ranking_label.gameObject.SetActive(false);
		result_time_ranking_container.SetActive(false);
		result_time_ranking_new_label.SetActive(false);
		result_distance_ranking_text.rectTransform.localScale = new Vector3(10f, 10f, 10f);
		result_distance_ranking_label.gameObject.SetActive(false);
		result_distance_ranking_container.SetActive(false);
		result_distance_ranking_new_label.SetActive(false);
		result_img_logo.gameObject.SetActive(false);
		result_img_miku.gameObject.SetActive(false);
		social_button_container.SetActive(false);
		result_footer_container.SetActive(false);
		result_dialog_dummy.gameObject.SetActive(false);
		result_dialog_middle_border.transform.localScale = new Vector3(0f, 1f, 1f);
		result_dialog_middle_border.gameObject.SetActive(false);
		result_dialog_bottom_border.transform.localScale = new Vector3(0f, 1f, 1f);
		result_dialog_bottom_border.gameObject.SetActive(false);
		// The result dialog starts at x -75, and SLIDE_LEFT_DIALOG later moves it to -150.
		result_dialog.rectTransform.anchoredPosition = new Vector2(-75f, result_dialog.rectTransform.anchoredPosition.y);
		result_dialog.gameObject.SetActive(false);

		count_down_start_text = GameObject.Find("CanvasGameUI/CountDownStart/TextCountDownStart").GetComponent<Text>();
		count_down_restart = GameObject.Find("CanvasGameUI/CountDownReStart");
		count_down_restart_label = GameObject.Find("CanvasGameUI/CountDownReStart/LabelReStart").GetComponent<Text>();
		count_down_restart_second_text = GameObject.Find("CanvasGameUI/CountDownReStart/TextCountDownReStartSecond").GetComponent<Text>();
		count_down_restart_mirisecond_text = GameObject.Find("CanvasGameUI/CountDownReStart/TextCountDownReStartMiriSecond").GetComponent<Text>();

		count_down_restart.gameObject.SetActive(false);

		clearEffectState = ClearEffectState.INITIALIZE;
		
		// UserData.Id is the stored user_id with its last 10 characters removed; Remove throws if
		// the stored value is shorter than 10, and when the preference is empty Id keeps whatever
		// static value it already held.
		if (PlayerPrefs.GetString("user_id", string.Empty) != string.Empty){
			UserData.Id = PlayerPrefs.GetString("user_id", string.Empty).Remove(PlayerPrefs.GetString("user_id", string.Empty).Length - 10, 10);
		}else{
			MyDebug.Log("userID empty");
		}
		// Stage number comes from the scene name sc1 to sc4, otherwise from SoundManager;
		// NextLoadLevel maps it back to a scene on retry.
		if (Application.loadedLevelName == "sc1"){
			UserData.StgType = 1;
		}else if (Application.loadedLevelName == "sc2"){
			UserData.StgType = 2;
		}else if (Application.loadedLevelName == "sc3"){
			UserData.StgType = 3;
		}else if (Application.loadedLevelName == "sc4"){
			UserData.StgType = 4;
		}else{
			UserData.StgType = SoundManager.Instance.StageSelGet();	
		}
		// Score starts at BasePoint and only clearEffect changes it; ranks and new-record flags
		// wait for the server's result reply.
		UserData.Stamina = 0;
		UserData.Score = BasePoint;
		UserData.RankTotal = 0;
		UserData.RankTime = 0;
		UserData.RankDistance = 0;
		UserData.NewTotalFlg = false;
		UserData.NewTimeFlg = false;
		UserData.NewDistanceFlg = false;
    }

	/// <summary>
	/// Refreshes the HUD widgets every frame, then runs the handler for the current gsc.state. A
	/// handler either animates a dialog, polls a server request, or changes gsc.state so that the
	/// next frame runs a different case.
	/// </summary>
	void Update()
	{
		StartCountCheck();
		ReStartCountCheck();
		SetUILabel();
		LifeToggleOff(gsc.Life);
		DashJumpBtnToggle();
		JumpSet();
		SpeedSet();
		MiniMapSet();
		switch(gsc.state) {
		case GameSystemController.State.PAUSE:
			ShowPauseDialog();
			break;
		case GameSystemController.State.PAUSE_GIVEUP:
		case GameSystemController.State.PAUSE_CANCEL:
			HidePauseDialog();
			break;

		// Clear sequence: phase 0 requests server time, 1 waits and then posts the result, 2 reads
		// rankings and starts the stamina query, 3 reads stamina to show or hide retry, and 4 or
		// more starts the tally in CLEAR_EFFECT.
		case GameSystemController.State.CLEAR:
			bg_dialog.gameObject.SetActive(true);
			if(httpConnectPhase == 0){
				serv.setUp(30f);
				coroutine = serv.getServerTime();
				StartCoroutine(coroutine);
				httpConnectPhase = 1;
			}else if(httpConnectPhase == 1){
				if(serv.state == HttpConnector.State.CONNECTING){
					//do nothing
				}else if(serv.state == HttpConnector.State.OK){
					// The server time string is kept for postResult, which passes it into every
					// encrypted field and raises ERROR_CHEAT when it is null.
					serverTime = serv.getResponse();
					postResult();
				}else if(serv.state == HttpConnector.State.NG){
					// A rejection opens the ERROR_CHEAT dialog; debug builds show a code with the
					// raw response and id, release builds a fixed message.
					gsc.state = GameSystemController.State.ERROR_CHEAT;
					if (Debug.isDebugBuild){
						error_cheat_label.text = "E1 :ServRes=" + serv.getResponse() + " :UserID=" + UserData.Id;
					}else{
						error_cheat_label.text = "不正なデータが送信されました";
					}
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.TIMEOUT){
					// On timeout the pending coroutine is stopped and CLEAR saved in preState, so
					// the access-error retry returns here with phase 0 and repeats the whole clear
					// sequence.
					StopCoroutine(coroutine); 
					preState = gsc.state;
					gsc.state = GameSystemController.State.ERROR_ACCESS;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.NOTREACHABLE){
					// An unreachable network goes to ERROR_NETWORK with the same preState handoff
					// as a timeout.
					preState = gsc.state;
					gsc.state = GameSystemController.State.ERROR_NETWORK;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.MAINTENANCE){
					gsc.state = GameSystemController.State.MAINTENANCE;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.BAN){
					// A ban marks ban_user in PlayerPrefs and leaves through RETURN_MENU.
					gsc.state = GameSystemController.State.RETURN_MENU;
					PlayerPrefs.SetInt("ban_user",1);
					httpConnectPhase = 0;
				}
			}else if(httpConnectPhase == 2){
				if(serv.state == HttpConnector.State.CONNECTING){
					//do nothing
				}else if(serv.state == HttpConnector.State.OK){
					// Fields are the total, time and distance ranks, then optional new-record
					// flags where 1 means new; for example "12-5-30-1-0-0" gives RankTotal 12,
					// RankTime 5, RankDistance 30 and only NewTotalFlg true. A 3-field reply
					// leaves every flag at the false set in Start.
					string[] _pArray = serv.getResponse().Split('-');
					int arrayLen = _pArray.Length;
					// Any other field count is sent to ERROR_CHEAT without touching UserData.
					if(arrayLen == 3 || arrayLen == 6){
						int eachInt = 0;
						for(int i=0; i<arrayLen; i++){
							eachInt = 0;
							if(int.TryParse(_pArray[i], out eachInt)){
								if(i == 0){
									UserData.RankTotal = eachInt;
								}else if(i == 1){
									UserData.RankTime = eachInt;
								}else if(i == 2){
									UserData.RankDistance = eachInt;
								}else if(i == 3){
									UserData.NewTotalFlg = (eachInt == 1);
								}else if(i == 4){
									UserData.NewTimeFlg = (eachInt == 1);
								}else if(i == 5){
									UserData.NewDistanceFlg = (eachInt == 1);
								}
							}else{
								// One unparsable field sets the phase to 0 while the loop keeps
								// going, and the check after the loop turns that into ERROR_CHEAT
								// instead of the stamina query.
								httpConnectPhase = 0;
							}
						}
						// A phase still at 2 means every field parsed, so the stamina request
						// starts.
						if(httpConnectPhase == 2){
							serv.setUp(30f);
							httpConnectPhase = 3;
							coroutine = serv.getUserStamina(UserData.Id);
							StartCoroutine(coroutine);
						}else{
							gsc.state = GameSystemController.State.ERROR_CHEAT;
							if (Debug.isDebugBuild){
								error_cheat_label.text = "E2 :ServRes=" + serv.getResponse() + " :UserID=" + UserData.Id;
							}else{
								error_cheat_label.text = "不正なデータが送信されました";
							}
							httpConnectPhase = 0;
						}
					}else{
						gsc.state = GameSystemController.State.ERROR_CHEAT;
						if (Debug.isDebugBuild){
							error_cheat_label.text = "E3 :ServRes=" + serv.getResponse() + " :UserID=" + UserData.Id;
						}else{
							error_cheat_label.text = "不正なデータが送信されました";
						}
						httpConnectPhase = 0;
					}
				}else if(serv.state == HttpConnector.State.NG){
					gsc.state = GameSystemController.State.ERROR_CHEAT;
					if (Debug.isDebugBuild){
						error_cheat_label.text = "E4 :ServRes=" + serv.getResponse() + " :UserID=" + UserData.Id;
					}else{
						error_cheat_label.text = "不正なデータが送信されました";
					}
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.TIMEOUT){
					StopCoroutine(coroutine); 
					preState = gsc.state;
					gsc.state = GameSystemController.State.ERROR_ACCESS;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.NOTREACHABLE){
					preState = gsc.state;
					gsc.state = GameSystemController.State.ERROR_NETWORK;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.MAINTENANCE){
					gsc.state = GameSystemController.State.MAINTENANCE;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.BAN){
					gsc.state = GameSystemController.State.RETURN_MENU;
					PlayerPrefs.SetInt("ban_user",1);
					httpConnectPhase = 0;
				}
			}else if(httpConnectPhase == 3){
				if(serv.state == HttpConnector.State.CONNECTING){
					//do nothing
				}else if(serv.state == HttpConnector.State.OK){
					string _befor_stamina = serv.getJsonParam(serv.getResponse(), "befor_stamina");
					int _stamina = 0;
					if(int.TryParse(_befor_stamina, out _stamina)){
						UserData.Stamina = _stamina;
						if(UserData.Stamina > 0){
							setEnabledButton(ref result_retry_button, true);
						}else{
							setEnabledButton(ref result_retry_button, false);
						}
						httpConnectPhase = 4;
					}else{
						setEnabledButton(ref result_retry_button, false);
						httpConnectPhase = 4;
					}
				}else if(serv.state == HttpConnector.State.NG){
					setEnabledButton(ref result_retry_button, false);
					httpConnectPhase = 4;
				}else if(serv.state == HttpConnector.State.TIMEOUT){
					StopCoroutine(coroutine); 
					setEnabledButton(ref result_retry_button, false);
					httpConnectPhase = 4;
				}else if(serv.state == HttpConnector.State.NOTREACHABLE){
					setEnabledButton(ref result_retry_button, false);
					httpConnectPhase = 4;
				}else if(serv.state == HttpConnector.State.MAINTENANCE){
					gsc.state = GameSystemController.State.MAINTENANCE;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.BAN){
					gsc.state = GameSystemController.State.RETURN_MENU;
					PlayerPrefs.SetInt("ban_user",1);
					httpConnectPhase = 0;
				}
			}else if(httpConnectPhase >= 4){
				resultWaitFrame = resultDispWaitFrame;
				gsc.state = GameSystemController.State.CLEAR_EFFECT;
			}
		break;
		case GameSystemController.State.CLEAR_EFFECT:
			// The phase is zeroed on every tally frame, so any later state that runs a network
			// sequence begins at 0.
			httpConnectPhase = 0;
			clearEffect();
			break;
		case GameSystemController.State.RESULT:
			// After the tally, waits resultWaitFrame more frames and then shows the share and
			// footer controls; a set skip flag removes the wait.
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				social_button_container.SetActive(true);	
				result_footer_container.SetActive(true);	
			}
			break;
		case GameSystemController.State.RESULT_RETRY:
		case GameSystemController.State.RESULT_MENU:
			HideResultDialog();
			break;

		case GameSystemController.State.ERROR_NETWORK:
			ShowErrorNetworkDialog();
			break;
		case GameSystemController.State.ERROR_NETWORK_RETRY:
		case GameSystemController.State.ERROR_NETWORK_MENU:
			HideErrorNetworkDialog();
			break;

		case GameSystemController.State.ERROR_ACCESS:
			ShowErrorAccessDialog();
			break;
		case GameSystemController.State.ERROR_ACCESS_RETRY:
		case GameSystemController.State.ERROR_ACCESS_MENU:
			HideErrorAccessDialog();
			break;

		case GameSystemController.State.ERROR_CHEAT:
			ShowErrorCheatDialog();
			break;
		case GameSystemController.State.ERROR_CHEAT_MENU:
			HideErrorCheatDialog();
			break;

		case GameSystemController.State.MAINTENANCE:
			ShowMaintenanceDialog();
			break;
		case GameSystemController.State.MAINTENANCE_MENU:
			HideMaintenanceDialog();
			break;

		// Game over: phase 0 waits gameoverWaitFrame and then shows all eight labels in one frame;
		// phase 4 waits gameoverDialogDispWaitFrame and then hands over to GAMEOVER_WAIT with
		// phase 0. The restart countdown is hidden every frame.
		case GameSystemController.State.GAMEOVER:
			count_down_restart.gameObject.SetActive(false);
			gameover_bg.gameObject.SetActive(true);

			if(httpConnectPhase == 0){
				if(effectSkipFlg){
					gameoverWaitFrame = 0;
				}
				if(gameoverWaitFrame > 0){
					gameoverWaitFrame--;
				}else{
					gameover_label[0].gameObject.SetActive(true);
					gameover_label[4].gameObject.SetActive(true);
					gameover_label[1].gameObject.SetActive(true);
					gameover_label[5].gameObject.SetActive(true);
					gameover_label[2].gameObject.SetActive(true);
					gameover_label[6].gameObject.SetActive(true);
					gameover_label[3].gameObject.SetActive(true);
					gameover_label[7].gameObject.SetActive(true);
					// The dialog wait is loaded only after the labels appear.
					gameoverWaitFrame = gameoverDialogDispWaitFrame;
					httpConnectPhase = 4;
				}
			}else if(httpConnectPhase == 4){
				if(effectSkipFlg){
					gameoverWaitFrame = 0;
				}
				if(gameoverWaitFrame > 0){
					gameoverWaitFrame--;
				}else{
					gsc.state = GameSystemController.State.GAMEOVER_WAIT;
					httpConnectPhase = 0;
				}
			}
			break;
			
		// GAMEOVER_WAIT calls fadeOut every frame while it reports the game over (phases 0 and 1)
		// and reads stamina (phase 2). Once the fade is full it pops the game-over dialog (phase
		// 3). Phase 4 marks the dialog as fully shown, and nothing more runs until a button
		// changes state.
		case GameSystemController.State.GAMEOVER_WAIT:
			fadeCtrl.fadeOut();
			if(httpConnectPhase == 0){
				serv.setUp(5f);
				coroutine = serv.setGameOver(UserData.Id);
				StartCoroutine(coroutine);
				httpConnectPhase = 1;
			}else if(httpConnectPhase == 1){
				if(serv.state == HttpConnector.State.CONNECTING){
					//do nothing
				}else if(serv.state == HttpConnector.State.OK){
					httpConnectPhase = 2;
				}else if(serv.state == HttpConnector.State.NG){
					httpConnectPhase = 2;
				}else if(serv.state == HttpConnector.State.TIMEOUT){
					StopCoroutine(coroutine);
					httpConnectPhase = 2;
				}else if(serv.state == HttpConnector.State.NOTREACHABLE){
					httpConnectPhase = 2;
				}else if(serv.state == HttpConnector.State.MAINTENANCE){
					gsc.state = GameSystemController.State.MAINTENANCE;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.BAN){
					gsc.state = GameSystemController.State.RETURN_MENU;
					PlayerPrefs.SetInt("ban_user",1);
					httpConnectPhase = 0;
				}
				// The stamina request starts in the same frame that the report finishes.
				if(httpConnectPhase == 2){
					serv.setUp(30f);
					coroutine = serv.getUserStamina(UserData.Id);
					StartCoroutine(coroutine);
				}
			}else if(httpConnectPhase == 2){
				if(serv.state == HttpConnector.State.CONNECTING){
					//do nothing
				}else if(serv.state == HttpConnector.State.OK){
					string _befor_stamina = serv.getJsonParam(serv.getResponse(), "befor_stamina");
					int _stamina = 0;
					if(int.TryParse(_befor_stamina, out _stamina)){
						UserData.Stamina = _stamina;
						if(UserData.Stamina > 0){
							setEnabledButton(ref gameover_retry_button, true);
							httpConnectPhase = 3;
						}else{
							gsc.state = GameSystemController.State.STAMINA_ZERO;
							httpConnectPhase = 0;
						}
					}else{
						preState = gsc.state;
						gsc.state = GameSystemController.State.ERROR_ACCESS;
						httpConnectPhase = 0;
					}
				}else if(serv.state == HttpConnector.State.NG){
					gsc.state = GameSystemController.State.ERROR_CHEAT;
					if (Debug.isDebugBuild){
						error_cheat_label.text = "E5 :ServRes=" + serv.getResponse() + " :UserID=" + UserData.Id;
					}else{
						error_cheat_label.text = "不正なデータが送信されました";
					}
					httpConnectPhase = 0;
				}else if(serv.state ==HttpConnector.State.TIMEOUT){
					StopCoroutine(coroutine); 
					preState = gsc.state;
					gsc.state = GameSystemController.State.ERROR_ACCESS;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.NOTREACHABLE){
					preState = gsc.state;
					gsc.state = GameSystemController.State.ERROR_NETWORK;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.MAINTENANCE){
					gsc.state = GameSystemController.State.MAINTENANCE;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.BAN){
					gsc.state = GameSystemController.State.RETURN_MENU;
					PlayerPrefs.SetInt("ban_user",1);
					httpConnectPhase = 0;
				}
				if(httpConnectPhase == 3){
					gameoverWaitFrame = gameoverTextDispWaitFrame;
				}
			}else if(httpConnectPhase == 3 && fadeCtrl.fadealpha >= 1.0f){
				ShowGameOverDialog();
				if(gameover_dialog.rectTransform.localScale.x >= 1.0f){
					httpConnectPhase = 4;
				}
			}
			break;

		case GameSystemController.State.GAMEOVER_RETRY:
		case GameSystemController.State.GAMEOVER_MENU:
			HideGameOverDialog();
			break;

		// The stamina-zero dialog grows only once the fade alpha reaches 1.
		case GameSystemController.State.STAMINA_ZERO:
			fadeCtrl.fadeOut();
			if(fadeCtrl.fadealpha >= 1.0f){
				ShowStaminaZeroDialog();
			}
			break;
		case GameSystemController.State.STAMINA_ZERO_MENU:
			HideStaminaZeroDialog();
			break;		

		// Retry: phase 0 calls setUserStamina with the stage number, phase 1 checks the integer
		// reply, and phase 2 or more fades out and reloads the stage.
		case GameSystemController.State.RETURN_RETRY:
			if(httpConnectPhase == 0){
				serv.setUp(30f);
				coroutine = serv.setUserStamina(UserData.Id, UserData.StgType);
				StartCoroutine(coroutine);
				httpConnectPhase = 1;
			}else if(httpConnectPhase == 1){
				if(serv.state == HttpConnector.State.CONNECTING){
					//do nothing
				}else if(serv.state == HttpConnector.State.OK){
					// A reply of 1 goes to ERROR_CHEAT and any other integer proceeds; a
					// non-integer reply goes to ERROR_ACCESS with preState saved.
					int _res = 1;
					if(int.TryParse(serv.getResponse(), out _res)){
						if(_res == 1){
							gsc.state = GameSystemController.State.ERROR_CHEAT;
							if (Debug.isDebugBuild){
								error_cheat_label.text = "E6 :ServRes=" + serv.getResponse() + " :UserID=" + UserData.Id;
							}else{
								error_cheat_label.text = "不正なデータが送信されました";
							}
							httpConnectPhase = 0;
						}else{
							httpConnectPhase = 2;
						}
					}else{
						preState = gsc.state;
						gsc.state = GameSystemController.State.ERROR_ACCESS;
						httpConnectPhase = 0;
					}
				}else if(serv.state == HttpConnector.State.NG){
					gsc.state = GameSystemController.State.ERROR_CHEAT;
					if (Debug.isDebugBuild){
						error_cheat_label.text = "E7 :ServRes=" + serv.getResponse() + " :UserID=" + UserData.Id;
					}else{
						error_cheat_label.text = "不正なデータが送信されました";
					}
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.TIMEOUT){
					StopCoroutine(coroutine);
					preState = gsc.state;
					gsc.state = GameSystemController.State.ERROR_ACCESS;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.NOTREACHABLE){
					preState = gsc.state;
					gsc.state = GameSystemController.State.ERROR_NETWORK;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.MAINTENANCE){
					gsc.state = GameSystemController.State.MAINTENANCE;
					httpConnectPhase = 0;
				}else if(serv.state == HttpConnector.State.BAN){
					gsc.state = GameSystemController.State.RETURN_MENU;
					PlayerPrefs.SetInt("ban_user",1);
					httpConnectPhase = 0;
				}
			}else if(httpConnectPhase >= 2){
				if(gsc.UIReset == false){
					Handheld.StartActivityIndicator();
					fadeCtrl.fadeOut();
					gsc.UIReset = true;
				}
				if(fadeCtrl.fadealpha >= 1.0f){
					NextLoadLevel();
				}
			}
			break;
		case GameSystemController.State.RETURN_MENU:
			if(gsc.UIReset == false){
				Handheld.StartActivityIndicator();
				fadeCtrl.fadeOut();
				gsc.UIReset = true;
			}
			if(fadeCtrl.fadealpha >= 1.0f){
				NextLoadLevel();
			}
			break;
		}
		// Set after the first full Update, so OnApplicationPause acts only from then on.
		devicePauseChkFlg = true;
	}

	/// <summary>
	/// Writes play time and coin counts into the HUD, but skips the update in the maintenance and
	/// game-over states so the last values stay on screen. Times use two-digit padding (5 becomes
	/// 05) and coins four digits (12 becomes 0012).
	/// </summary>
	void SetUILabel()
	{
		if(gsc.state != GameSystemController.State.MAINTENANCE && gsc.state != GameSystemController.State.GAMEOVER && gsc.state != GameSystemController.State.GAMEOVER_WAIT && gsc.state != GameSystemController.State.GAMEOVER_RETRY && gsc.state != GameSystemController.State.GAMEOVER_MENU){
			// getDivideTime splits playTimer into three integers, shown in the minute, second and
			// sub-second fields.
			int[] _pTime = serv.getDivideTime(gsc.playTimer);
			minute_text.text = string.Format("{0:00}", _pTime[0]);
			second_text.text = string.Format("{0:00}", _pTime[1]);
			mirisecond_text.text = string.Format("{0:00}", _pTime[2]);
			coin_gold_text.text = gsc.CoinG.ToString("0000");
			coin_silver_text.text = gsc.CoinS.ToString("0000");
			coin_bronze_text.text = gsc.CoinC.ToString("0000");
		}
	}

	/// <summary>
	/// Hides the icons from index 2 down to index num: num 1 hides 2 and 1, num 3 hides none, and
	/// num 0 hides all three. num must not be negative, or the loop reaches Life[-1].
	/// </summary>
	void LifeToggleOff(int num)
	{
		for(int i = 2; num <= i; i--){
			Life[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the first num icons, indices 0 to num - 1.
	/// </summary>
	void LifeToggleOn(int num)
	{
		for (int i = 0; i < num; i++){ 
			Life[i].gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Mirrors gsc's dash and jump flags onto their highlight images every frame.
	/// </summary>
	void DashJumpBtnToggle()
	{
		dash_button.gameObject.SetActive(gsc.DashFlg);
		jump_button.gameObject.SetActive(gsc.JumpFlg);
	}
	
	/// <summary>
	/// On retry, reloads the scene for UserData.StgType 1 to 4 and falls back to TopMenu for any
	/// other value; every other state loads TopMenu.
	/// </summary>
	void NextLoadLevel()
	{
		if(gsc.state == GameSystemController.State.RETURN_RETRY){
			if(UserData.StgType == 1){
				Application.LoadLevel("sc1");
			}else if(UserData.StgType == 2){
				Application.LoadLevel("sc2");
			}else if(UserData.StgType == 3){
				Application.LoadLevel("sc3");
			}else if(UserData.StgType == 4){
				Application.LoadLevel("sc4");
			}else{
				Application.LoadLevel("TopMenu");
			}
		}else if(gsc.state == GameSystemController.State.RETURN_MENU){
			Application.LoadLevel("TopMenu");
		}else{
			Application.LoadLevel("TopMenu");
		}
	}
	
	/// <summary>
	/// Routes an application pause into OnClickPause with the device flag set; OnClickPause acts
	/// only while PLAYING or in TITLE.
	/// </summary>
	void OnApplicationPause()
	{
		if(devicePauseChkFlg){
			//PLAY中であれば、Pause 呼び出し
			OnClickPause(true);
		}
	}

	/// <summary>
	/// Freezes time, picks the pause text (the device-triggered text adds a trailing period), and
	/// sets PAUSE with GiveUpFlg on; it does nothing in any state other than PLAYING and TITLE.
	/// </summary>
	public void OnClickPause(bool deviceCallFlg = false)
	{
		if(gsc.state == GameSystemController.State.PLAYING || gsc.state == GameSystemController.State.TITLE){
			Time.timeScale = 0;
			if(deviceCallFlg){
				pause_label.text = "ギブアップしますか？.";
			}else{
				pause_label.text = "ギブアップしますか？";
			}
			gsc.state = GameSystemController.State.PAUSE;
			gsc.GiveUpFlg = true;
			ssc.ButtonSE();
		}
	}
	
	/// <summary>
	/// Ignored while the pause dialog is still growing. Restores Time.timeScale to 1 at once,
	/// whereas cancel waits until the dialog has fully shrunk; HidePauseDialog then moves on to
	/// RETURN_MENU.
	/// </summary>
	public void OnClickGiveUp()
	{
		if(pause_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if(gsc.state != GameSystemController.State.PAUSE_GIVEUP){
			gsc.state = GameSystemController.State.PAUSE_GIVEUP;
			Time.timeScale = 1;
			ssc.ButtonSE();
		}
	}
	
	/// <summary>
	/// Only changes state; HidePauseDialog later restores play and time scale once the dialog has
	/// shrunk.
	/// </summary>
	public void OnClickGiveUpCancel()
	{
		if(pause_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if(gsc.state != GameSystemController.State.PAUSE_CANCEL){
			gsc.state = GameSystemController.State.PAUSE_CANCEL;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Runs every frame in PAUSE and grows the dialog by one PopCalc step until its x scale reaches
	/// 1.
	/// </summary>
	void ShowPauseDialog()
	{
		bg_dialog.gameObject.SetActive(true);
		if(pause_dialog.rectTransform.localScale.x < 1f){
			PopCalc(ref pause_dialog, 1);
		}
	}

	/// <summary>
	/// Shrinks the dialog one step per frame and acts on the choice only at scale 0: give up goes
	/// to RETURN_MENU, while cancel hides the backdrop, clears GiveUpFlg and resumes PLAYING at
	/// normal time scale.
	/// </summary>
	void HidePauseDialog()
	{
		if(pause_dialog.rectTransform.localScale.x > 0f){
			PopCalc(ref pause_dialog, -1);
		}else if(gsc.state == GameSystemController.State.PAUSE_GIVEUP){
			if(gsc.state != GameSystemController.State.RETURN_MENU){
				gsc.state = GameSystemController.State.RETURN_MENU;
			}
		}else if(gsc.state == GameSystemController.State.PAUSE_CANCEL){
			gsc.GiveUpFlg = false;
			bg_dialog.gameObject.SetActive(false);
			gsc.state = GameSystemController.State.PLAYING;
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// The scale check blocks clicks while the result dialog is still animating; the new state then
	/// lets HideResultDialog run.
	/// </summary>
	public void OnClickRetry()
	{
		if(result_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if(gsc.state != GameSystemController.State.RESULT_RETRY){
			gsc.state = GameSystemController.State.RESULT_RETRY;
			ssc.ButtonSE();
		}
	}
	
	public void OnClickMenu()
	{
		if(result_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if (gsc.state != GameSystemController.State.RESULT_MENU) {
			gsc.state = GameSystemController.State.RESULT_MENU;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Saves watchAdFlg to PlayerPrefs and leaves through the same RESULT_MENU path as the menu
	/// button; it does nothing once RESULT_MENU is already set.
	/// </summary>
	public void OnClickWatchAd()
	{
		if(result_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if (gsc.state != GameSystemController.State.RESULT_MENU) {
			PlayerPrefs.SetInt("watchAdFlg",1);
			PlayerPrefs.Save();
			gsc.state = GameSystemController.State.RESULT_MENU;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Shows the backdrop, writes the play time and grows the result dialog by one step per call.
	/// </summary>
	void ShowResultDialog()
	{
		bg_dialog.gameObject.SetActive(true);
		int[] _pTime = serv.getDivideTime(gsc.playTimer);
		result_minute_text.text = string.Format("{0:00}", _pTime[0]);
		result_second_text.text = string.Format("{0:00}", _pTime[1]);
		result_mirisecond_text.text = string.Format("{0:00}", _pTime[2]);
		if(result_dialog.rectTransform.localScale.x < 1f){
			PopCalc(ref result_dialog, 1);
		}
	}
	
	/// <summary>
	/// Hides the header, meta header, share and footer at once, then shrinks the dialog; at scale 0
	/// it starts RETURN_RETRY with phase 0, or RETURN_MENU.
	/// </summary>
	void HideResultDialog()
	{
		result_header_container.gameObject.SetActive(false);
		result_meta_header.gameObject.SetActive(false);
		social_button_container.SetActive(false);
		result_footer_container.SetActive(false);
		if(result_dialog.rectTransform.localScale.x > 0f){
			PopCalc(ref result_dialog, -1);
		}else if(gsc.state == GameSystemController.State.RESULT_RETRY){
			if(gsc.state != GameSystemController.State.RETURN_RETRY){
				httpConnectPhase = 0;
				gsc.state = GameSystemController.State.RETURN_RETRY;
			}
		}else if(gsc.state == GameSystemController.State.RESULT_MENU){
			if(gsc.state != GameSystemController.State.RETURN_MENU){
				gsc.state = GameSystemController.State.RETURN_MENU;
			}
		}
	}

	/// <summary>
	/// Same grow pattern as the pause dialog; every Show method activates the shared backdrop
	/// first.
	/// </summary>
	void ShowErrorNetworkDialog()
	{
		bg_dialog.gameObject.SetActive(true);
		if(error_network_dialog.rectTransform.localScale.x < 1f){
			PopCalc(ref error_network_dialog, 1);
		}
	}
	
	/// <summary>
	/// Retry restores preState with phase 0, so the request that failed is sent again from its
	/// first step; menu goes to RETURN_MENU.
	/// </summary>
	void HideErrorNetworkDialog()
	{
		if(error_network_dialog.rectTransform.localScale.x > 0f){
			PopCalc(ref error_network_dialog, -1);
		}else if(gsc.state == GameSystemController.State.ERROR_NETWORK_RETRY){
			httpConnectPhase = 0;
			gsc.state = preState;
		}else if(gsc.state == GameSystemController.State.ERROR_NETWORK_MENU){
			if(gsc.state != GameSystemController.State.RETURN_MENU){
				gsc.state = GameSystemController.State.RETURN_MENU;
			}
		}
	}
	
	/// <summary>
	/// Ignored until the dialog is fully grown; repeated clicks in the same state do not replay the
	/// sound.
	/// </summary>
	public void OnClickErrorNetworkRetry()
	{
		if(error_network_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if(gsc.state != GameSystemController.State.ERROR_NETWORK_RETRY){
			gsc.state = GameSystemController.State.ERROR_NETWORK_RETRY;
			ssc.ButtonSE();
		}
	}
	
	public void OnClickErrorNetworkMenu()
	{
		if(error_network_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if (gsc.state != GameSystemController.State.ERROR_NETWORK_MENU) {
			gsc.state = GameSystemController.State.ERROR_NETWORK_MENU;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Same pattern as the network error dialog, used for timeouts and unreadable replies.
	/// </summary>
	void ShowErrorAccessDialog()
	{
		bg_dialog.gameObject.SetActive(true);
		if(error_access_dialog.rectTransform.localScale.x < 1f){
			PopCalc(ref error_access_dialog, 1);
		}
	}
	
	/// <summary>
	/// Retry returns to preState, which the failing branch saved before switching to ERROR_ACCESS.
	/// </summary>
	void HideErrorAccessDialog()
	{
		if(error_access_dialog.rectTransform.localScale.x > 0f){
			PopCalc(ref error_access_dialog, -1);
		}else if(gsc.state == GameSystemController.State.ERROR_ACCESS_RETRY){
			httpConnectPhase = 0;
			gsc.state = preState;
		}else if(gsc.state == GameSystemController.State.ERROR_ACCESS_MENU){
			if(gsc.state != GameSystemController.State.RETURN_MENU){
				gsc.state = GameSystemController.State.RETURN_MENU;
			}
		}
	}
	
	public void OnClickErrorAccessRetry()
	{
		if(error_access_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if(gsc.state != GameSystemController.State.ERROR_ACCESS_RETRY){
			gsc.state = GameSystemController.State.ERROR_ACCESS_RETRY;
			ssc.ButtonSE();
		}
	}
	
	public void OnClickErrorAccessMenu()
	{
		if(error_access_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if (gsc.state != GameSystemController.State.ERROR_ACCESS_MENU) {
			gsc.state = GameSystemController.State.ERROR_ACCESS_MENU;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Shows the dialog whose label text was set by the branch that raised ERROR_CHEAT.
	/// </summary>
	void ShowErrorCheatDialog()
	{
		bg_dialog.gameObject.SetActive(true);
		if(error_cheat_dialog.rectTransform.localScale.x < 1f){
			PopCalc(ref error_cheat_dialog, 1);
		}
	}
	
	/// <summary>
	/// This dialog offers only the route back to the menu.
	/// </summary>
	void HideErrorCheatDialog()
	{
		if(error_cheat_dialog.rectTransform.localScale.x > 0f){
			PopCalc(ref error_cheat_dialog, -1);
		}else if(gsc.state == GameSystemController.State.ERROR_CHEAT_MENU){
			if(gsc.state != GameSystemController.State.RETURN_MENU){
				gsc.state = GameSystemController.State.RETURN_MENU;
			}
		}
	}
	
	public void OnClickErrorCheatMenu()
	{
		if(error_cheat_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if (gsc.state != GameSystemController.State.ERROR_CHEAT_MENU) {
			gsc.state = GameSystemController.State.ERROR_CHEAT_MENU;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Maintenance offers only the menu route, like the ERROR_CHEAT dialog.
	/// </summary>
	void ShowMaintenanceDialog()
	{
		bg_dialog.gameObject.SetActive(true);
		if(maintenance_dialog.rectTransform.localScale.x < 1f){
			PopCalc(ref maintenance_dialog, 1);
		}
	}
	
	void HideMaintenanceDialog()
	{
		if(maintenance_dialog.rectTransform.localScale.x > 0f){
			PopCalc(ref maintenance_dialog, -1);
		}else if(gsc.state == GameSystemController.State.MAINTENANCE_MENU){
			if(gsc.state != GameSystemController.State.RETURN_MENU){
				gsc.state = GameSystemController.State.RETURN_MENU;
			}
		}
	}
	
	public void OnClickMaintenanceMenu()
	{
		if(maintenance_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if (gsc.state != GameSystemController.State.MAINTENANCE_MENU) {
			gsc.state = GameSystemController.State.MAINTENANCE_MENU;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Called on each STAMINA_ZERO frame once the fade alpha has reached 1.
	/// </summary>
	void ShowStaminaZeroDialog()
	{
		bg_dialog.gameObject.SetActive(true);
		if(stamina_zero_dialog.rectTransform.localScale.x < 1f){
			PopCalc(ref stamina_zero_dialog, 1);
		}
	}
	
	void HideStaminaZeroDialog()
	{
		if(stamina_zero_dialog.rectTransform.localScale.x > 0f){
			PopCalc(ref stamina_zero_dialog, -1);
		}else if(gsc.state == GameSystemController.State.STAMINA_ZERO_MENU){
			if(gsc.state != GameSystemController.State.RETURN_MENU){
				gsc.state = GameSystemController.State.RETURN_MENU;
			}
		}
	}
	
	public void OnClickStaminaZeroMenu()
	{
		if(stamina_zero_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if (gsc.state != GameSystemController.State.STAMINA_ZERO_MENU) {
			gsc.state = GameSystemController.State.STAMINA_ZERO_MENU;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Called each frame from GAMEOVER_WAIT phase 3 until its scale reaches 1.
	/// </summary>
	void ShowGameOverDialog()
	{
		bg_dialog.gameObject.SetActive(true);
		if(gameover_dialog.rectTransform.localScale.x < 1f){
			PopCalc(ref gameover_dialog, 1);
		}
	}
	
	/// <summary>
	/// Retry starts RETURN_RETRY with phase 0, so the stamina request runs before the stage
	/// reloads.
	/// </summary>
	void HideGameOverDialog()
	{
		if(gameover_dialog.rectTransform.localScale.x > 0f){
			PopCalc(ref gameover_dialog, -1);
		}else if(gsc.state == GameSystemController.State.GAMEOVER_RETRY){
			if(gsc.state != GameSystemController.State.RETURN_RETRY){
				httpConnectPhase = 0;
				gsc.state = GameSystemController.State.RETURN_RETRY;
			}
		}else if(gsc.state == GameSystemController.State.GAMEOVER_MENU){
			if(gsc.state != GameSystemController.State.RETURN_MENU){
				gsc.state = GameSystemController.State.RETURN_MENU;
			}
		}
	}
	
	public void OnClickGameOverRetry()
	{
		if(gameover_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if(gsc.state != GameSystemController.State.GAMEOVER_RETRY){
			gsc.state = GameSystemController.State.GAMEOVER_RETRY;
			ssc.ButtonSE();
		}
	}
	
	public void OnClickGameOverMenu()
	{
		if(gameover_dialog.rectTransform.localScale.x < 1f){//ポップ中は抜ける
			return;
		}
		if (gsc.state != GameSystemController.State.GAMEOVER_MENU) {
			gsc.state = GameSystemController.State.GAMEOVER_MENU;
			ssc.ButtonSE();
		}
	}

	/// <summary>
	/// Passes the current UserData.Score, which holds the tallied clear score once clearEffect has
	/// run.
	/// </summary>
	public void OnClickSocialShare()
	{
		StartCoroutine(serv.SocialShare(UserData.Score));
		ssc.ButtonSE();
	}
	
	/// <summary>
	/// Adds popDir / dialogPopFrame to each scale axis and clamps to 0..1. With dialogPopFrame 8, a
	/// dialog at 0 reaches 1 after 8 calls with popDir 1 and returns to 0 after 8 calls with -1. A
	/// dialogPopFrame of 0 gives an infinite float step, so the change completes in one call.
	/// </summary>
	void PopCalc(ref Image dialog, int popDir)
	{
		float _popIncRate = popDir * (1 / dialogPopFrame);
		Vector3 _scale = new Vector3(Mathf.Clamp01(dialog.rectTransform.localScale.x + _popIncRate), Mathf.Clamp01(dialog.rectTransform.localScale.y + _popIncRate), Mathf.Clamp01(dialog.rectTransform.localScale.z + _popIncRate));
		dialog.rectTransform.localScale = _scale;
	}
	
	/// <summary>
	/// Only arms skipping during the tally; see effectSkipFlg.
	/// </summary>
	public void OnClickSkipScoreCalc()
	{
		if(gsc.state == GameSystemController.State.CLEAR_EFFECT){
			effectSkipFlg = true;
		}
	}

	/// <summary>
	/// During GAMEOVER, jumps straight to GAMEOVER_WAIT with phase 0 and skips the label waits.
	/// </summary>
	public void OnClickSkipGameOver()
	{
		if(gsc.state == GameSystemController.State.GAMEOVER){
			httpConnectPhase = 0;
			gsc.state = GameSystemController.State.GAMEOVER_WAIT;
		}
	}
	
	/// <summary>
	/// Toggles both the Image component and its GameObject, so a hidden button neither draws nor
	/// takes clicks.
	/// </summary>
	private void setEnabledButton(ref Image btn, bool enabledFlg)
	{
		if(enabledFlg){
			btn.enabled = true;
			btn.gameObject.SetActive(true);
		}else{
			btn.enabled = false;
			btn.gameObject.SetActive(false);
		}
	}

	//The distance of the situation at the time of jump
	void JumpSet()
	{
		// Shows the reduced flying distance with three integer digits and two decimals, so 3.33
		// appears as 003.33.
		float _distDivRate = getFlyingDistDivRate(gsc.FlyingDist);
		distance_text.text = _distDivRate.ToString("000.00");
	}

	//The speed of the situation
	void SpeedSet()
	{
		// Maps gsc.Speed 0..100 to the bar's 0..1 and colours the fill from the gradient; Speed 45
		// gives 0.45, between yellow at 0.3 and green at 0.6, and values above 100 stay at 1.
		float _slider = Mathf.Clamp01(gsc.Speed / 100f);
		speed_slider.value = _slider;
		BarGraSet(_slider);
	}
	
	//Minimap 0
	void MiniMapInit()
	{
		// Captures the player's start x and the start-to-goal span; if the goal object or any
		// minimap widget is missing, the widgets stay unset and MiniMapSet leaves them alone.
		GoalObj = GameObject.Find("CheckPointAll/goalPointP");
		StartObj = GameObject.Find("PlayerTop");
		CHStartPosX = CHGoalPosX = 0f;
		if (StartObj != null){
			CHStartPosX = StartObj.transform.position.x;
		}
		if (GoalObj != null){
			map_slider = GameObject.Find("CanvasGameUI/MapBar").GetComponent<Slider>();
			map_frame = GameObject.Find("CanvasGameUI/MapBar/MapBarFrame").GetComponent<Image>();
			map_star = GameObject.Find("CanvasGameUI/MapBar/MapBarFrame/MapBarStar").GetComponent<Image>();
			if(map_slider != null && map_frame != null && map_star != null){
				// The span is stored only when all three minimap widgets were found; otherwise it
				// stays 0.
				CHGoalPosX = GoalObj.transform.position.x - CHStartPosX;
			}
		}
	}
	
	//Mini-map 1
	void MiniMapSet()
	{
		// Progress is the player's x distance from its start divided by the span, clamped to 0..1;
		// with a span of 500 and 125 travelled this gives 0.25, which sets the slider and places
		// the star a quarter of the way across the frame.
		float _StartPosX = StartObj.transform.position.x - CHStartPosX;//Standard sliding position
		
		float _rate100 = Mathf.Clamp01(_StartPosX / CHGoalPosX);
		
		if(map_slider != null && map_frame != null && map_star != null){
			float _starPosX = map_frame.rectTransform.sizeDelta.x * _rate100;
			map_slider.value = _rate100;
			map_star.rectTransform.anchoredPosition = new Vector2(_starPosX, map_star.rectTransform.anchoredPosition.y);
		}
	}

	/// <summary>
	/// Builds a four-stop colour gradient for the dash bar (red at 0, yellow at 0.3, green at 0.6,
	/// blue at 1), fully opaque throughout.
	/// </summary>
	void BarGraInit()
	{
		dash_bar_fill = GameObject.Find("CanvasGameUI/DashBar/DashBarGauge/Fill").GetComponent<Image>();

		// Color change at 1
		dash_color_keys = new GradientColorKey[4];
		dash_color_keys[0].color = Color.red;
		dash_color_keys[0].time = 0f;
		dash_color_keys[1].color = Color.yellow;
		dash_color_keys[1].time = 0.3f;
		dash_color_keys[2].color = Color.green;
		dash_color_keys[2].time = 0.6f;
		dash_color_keys[3].color = Color.blue;
		dash_color_keys[3].time = 1f;
		
		// Color change at 1 (Alpha)
		dash_alpha_keys = new GradientAlphaKey[2];
		dash_alpha_keys[0].alpha = 1f;
		dash_alpha_keys[0].time = 0f;
		dash_alpha_keys[1].alpha = 1f;
		dash_alpha_keys[1].time = 1f;

		dash_gradient = new Gradient();

		dash_gradient.SetKeys(dash_color_keys,dash_alpha_keys);
	}
	
	/// <summary>
	/// Samples the gradient at the bar's 0..1 value and applies the colour to the fill image.
	/// </summary>
	void BarGraSet(float fnum)
	{
		dash_bar_fill.color = dash_gradient.Evaluate(fnum);
	}
	
	/// <summary>
	/// Divides the raw distance by JumpDivRate and truncates to two decimals: 10 gives
	/// floor(333.33) / 100 = 3.33. Math.Floor goes toward negative infinity, so a negative distance
	/// rounds down rather than toward zero.
	/// </summary>
	float getFlyingDistDivRate(float flyingDist)
	{
		return ((float)Math.Floor(flyingDist * 100 / JumpDivRate)) / 100f;
	}
	
	/// <summary>
	/// Copies the start countdown text and colour from gsc whenever gsc gives a non-empty string;
	/// an empty or null string leaves the previous text in place.
	/// </summary>
	void StartCountCheck()
	{
			if(gsc.StartCount != null && gsc.StartCount != string.Empty){
					count_down_start_text.text = gsc.StartCount;
					count_down_start_text.color = gsc.StartCountCol;
			}
	}	

	/// <summary>
	/// While PLAYING with ReverseFlg set, shows the restart countdown from gsc.ReStartCount; in
	/// every other case it hides the countdown, except that a null or empty count leaves its
	/// visibility unchanged.
	/// </summary>
	void ReStartCountCheck()
	{
		if(gsc.state == GameSystemController.State.PLAYING){
			if(gsc.ReverseFlg){
			if(gsc.ReStartCount != null && gsc.ReStartCount != string.Empty){
				// The count is split on '.', so "2.35" shows 2 and 35; anything that does not give
				// exactly two parts hides the countdown.
				string[] _pStartCount = gsc.ReStartCount.Split('.');
				if(_pStartCount.Length == 2){
					// The label text depends on whether more than one life remains, so the last
					// life shows a different message.
					if(gsc.Life > 1){
						count_down_restart_label.text = "再スタートまで";
					}else{
						count_down_restart_label.text = "ゲームオーバーまで";
					}
					count_down_restart_second_text.text = _pStartCount[0];
					count_down_restart_mirisecond_text.text = _pStartCount[1];
					count_down_restart.gameObject.SetActive(true);
				}else{
					count_down_restart.gameObject.SetActive(false);
				}
			}
			}else{
				count_down_restart.gameObject.SetActive(false);
			}
		}else{
			count_down_restart.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Checks the run, then builds and sends the encrypted result and moves to phase 2. If the
	/// checkpoint check fails, or the id or server time is null, it raises ERROR_CHEAT instead;
	/// debug builds list which of the four checkpoints were entered.
	/// </summary>
	void postResult()
	{
		// gsc.checkPointGet decides whether the run may be posted at all.
		bool _chk = gsc.checkPointGet();
		if(!_chk || UserData.Id == null || serverTime == null){
			gsc.state = GameSystemController.State.ERROR_CHEAT;
			if (Debug.isDebugBuild){
				int _ok1 = (gsc.ChkPt[0].Entry)? 1:0;
				int _ok2 = (gsc.ChkPt[1].Entry)? 1:0;
				int _ok3 = (gsc.ChkPt[2].Entry)? 1:0;
				int _ok4 = (gsc.ChkPt[3].Entry)? 1:0;
				error_cheat_label.text = "CHEAT:" + UserData.StgType + ":cp1=" + _ok1 + ":cp2=" + _ok2 + ":cp3=" + _ok3 + ":cp4=" + _ok4 + ":sTime=" + serverTime + ":" + UserData.Id;
			}else{
				error_cheat_label.text = "不正なエラーが発生しました";
			}
			httpConnectPhase = 0;
		}else{
			
			int _CoinG = gsc.CoinG;
			int _CoinS = gsc.CoinS;
			int _CoinC = gsc.CoinC;
			int _Life = gsc.Life;
			// Checkpoint data is cumulative, so segment times and coin counts are differences
			// between consecutive checkpoints; CheckTime 20 then 45 gives a second segment of 25.
			// Four entries are read, so ChkPt needs at least four.
			GameSystemController.CheckPoint[] _ChkPt = gsc.ChkPt;
			int[] _pPlayTime = serv.getDivideTime(gsc.playTimer);
			float _flyingDistDivRate = getFlyingDistDivRate(gsc.FlyingDist);
			// The reduced distance becomes text for the jd field and is parsed back for the bonus
			// floor(distance * JumpRate), so 3.33 gives 33.
			string _distSave = "" + _flyingDistDivRate;
			float _partFinalRate = float.Parse(_distSave) * JumpRate;
			int _otherBonus = (int)Math.Floor(_partFinalRate);
			int[] _pPt1Time = serv.getDivideTime(_ChkPt[0].CheckTime);
			int[] _pPt2Time = serv.getDivideTime(_ChkPt[1].CheckTime - _ChkPt[0].CheckTime);
			int[] _pPt3Time = serv.getDivideTime(_ChkPt[2].CheckTime - _ChkPt[1].CheckTime);
			int[] _pPt4Time = serv.getDivideTime(_ChkPt[3].CheckTime - _ChkPt[2].CheckTime);
			// Coin points per segment are gold * 30 + silver * 20 + bronze * 10 on that segment's
			// deltas; debug builds compare their sum with the points from gsc's totals and log a
			// marker if they differ.
			int _point1 = (_ChkPt[0].CoinG * CoinGRate) + (_ChkPt[0].CoinS * CoinSRate) + (_ChkPt[0].CoinC * CoinCRate);
			int _point2 = ((_ChkPt[1].CoinG - _ChkPt[0].CoinG) * CoinGRate) + ((_ChkPt[1].CoinS- _ChkPt[0].CoinS) * CoinSRate) + ((_ChkPt[1].CoinC - _ChkPt[0].CoinC) * CoinCRate);
			int _point3 = ((_ChkPt[2].CoinG - _ChkPt[1].CoinG) * CoinGRate) + ((_ChkPt[2].CoinS - _ChkPt[1].CoinS) * CoinSRate) + ((_ChkPt[2].CoinC - _ChkPt[1].CoinC) * CoinCRate);
			int _point4 = ((_ChkPt[3].CoinG - _ChkPt[2].CoinG) * CoinGRate) + ((_ChkPt[3].CoinS - _ChkPt[2].CoinS) * CoinSRate) + ((_ChkPt[3].CoinC - _ChkPt[2].CoinC) * CoinCRate);
			int _plusGetCoinPoint = (_CoinG * CoinGRate) + (_CoinS * CoinSRate) + (_CoinC * CoinCRate);
			
			if(Debug.isDebugBuild){
				if(_point1+_point2+_point3+_point4 != _plusGetCoinPoint){
					MyDebug.Log("-!!!!!0-----");
				}
				MyDebug.Log("-!!!!!1-----" + _CoinG + ":" + _CoinS + ":" + _CoinC + ":");
				MyDebug.Log("-!!!!!2-----" + _ChkPt[0].CoinG + ":" + _ChkPt[1].CoinG + ":" + _ChkPt[2].CoinG + ":" + _ChkPt[3].CoinG);
				MyDebug.Log("-!!!!!3-----" + _ChkPt[0].CoinS + ":" + _ChkPt[1].CoinS + ":" + _ChkPt[2].CoinS + ":" + _ChkPt[3].CoinS);
				MyDebug.Log("-!!!!!4-----" + _ChkPt[0].CoinC + ":" + _ChkPt[1].CoinC + ":" + _ChkPt[2].CoinC + ":" + _ChkPt[3].CoinC);
				MyDebug.Log("-!!!!!5-----" + _point1 + ":" + _point2 + ":" + _point3 + ":" + _point4 + ":" + _plusGetCoinPoint);
				MyDebug.Log("jump_distance:" + _distSave + " jump_point:" + _otherBonus);
			}
				
			// The time bonus uses only the first two time parts, as minutes * 60 + seconds, so
			// sub-second time is ignored; 1:35 gives 50000 - 95 * 100 = 40500. The result can be
			// negative here, for example past 500 seconds.
			int _pcTimeBonus = BasePoint - ((_pPlayTime[0] * 60 + _pPlayTime[1]) * TimeRate);
			// The point total adds coin points, 100 per life and the distance bonus, and reward
			// coins are that total divided by 1000 and floored: 40500 + 33 + 170 + 200 = 40903
			// gives 40.
			int _pPointBonus = _pcTimeBonus + _plusGetCoinPoint + (_Life * LifeRate) + _otherBonus;
			//get_coin_point
			int _pTotalGetCoin = (int)Math.Floor((float)_pPointBonus / GetCoinRate);
			
			string _pStrTime = serverTime;
			string _pStrKey = string.Empty;
			Dictionary<string, string> _postData = new Dictionary<string, string>();
			// Each encrypted field is wrapped by two queue strings, one before and one after; 29
			// fields take 58 entries, so the queue from strRand must hold at least that many or
			// Dequeue throws.
			Queue<string> randQue = serv.strRand(5, 100);
			// uid is the only plain field; every other value goes through EncryptRJ128 with the
			// server time as an argument.
			_postData.Add("uid", UserData.Id);
			// This field and every one after it share the same layout: a queue string, the
			// encrypted text, then another queue string.
			_postData.Add("stg_type", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey, "" + UserData.StgType) + randQue.Dequeue());
			_postData.Add("pt1d", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + string.Format("{0:00}",_pPt1Time[0]) + ":" + string.Format("{0:00}",_pPt1Time[1]) + ":" + string.Format("{0:00}",_pPt1Time[2])) + randQue.Dequeue());
			_postData.Add("pt2d", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + string.Format("{0:00}",_pPt2Time[0]) + ":" + string.Format("{0:00}",_pPt2Time[1]) + ":" + string.Format("{0:00}",_pPt2Time[2])) + randQue.Dequeue());
			_postData.Add("pt3d", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + string.Format("{0:00}",_pPt3Time[0]) + ":" + string.Format("{0:00}",_pPt3Time[1]) + ":" + string.Format("{0:00}",_pPt3Time[2])) + randQue.Dequeue());
			_postData.Add("pt4d", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + string.Format("{0:00}",_pPt4Time[0]) + ":" + string.Format("{0:00}",_pPt4Time[1]) + ":" + string.Format("{0:00}",_pPt4Time[2])) + randQue.Dequeue());
			_postData.Add("ctt", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + string.Format("{0:00}",_pPlayTime[0]) + ":" + string.Format("{0:00}",_pPlayTime[1]) + ":" + string.Format("{0:00}",_pPlayTime[2])) + randQue.Dequeue());
			_postData.Add("pt1gc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _ChkPt[0].CoinG) + randQue.Dequeue());
			_postData.Add("pt1sc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _ChkPt[0].CoinS) + randQue.Dequeue());
			_postData.Add("pt1bc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _ChkPt[0].CoinC) + randQue.Dequeue());
			_postData.Add("pt1cpt", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _point1) + randQue.Dequeue());
			_postData.Add("pt2gc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[1].CoinG - _ChkPt[0].CoinG)) + randQue.Dequeue());
			_postData.Add("pt2sc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[1].CoinS - _ChkPt[0].CoinS)) + randQue.Dequeue());
			_postData.Add("pt2bc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[1].CoinC - _ChkPt[0].CoinC)) + randQue.Dequeue());
			_postData.Add("pt2cpt", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _point2) + randQue.Dequeue());
			_postData.Add("pt3gc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[2].CoinG - _ChkPt[1].CoinG)) + randQue.Dequeue());
			_postData.Add("pt3sc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[2].CoinS - _ChkPt[1].CoinS)) + randQue.Dequeue());
			_postData.Add("pt3bc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[2].CoinC - _ChkPt[1].CoinC)) + randQue.Dequeue());
			_postData.Add("pt3cpt", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _point3) + randQue.Dequeue());
			_postData.Add("pt4gc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[3].CoinG - _ChkPt[2].CoinG)) + randQue.Dequeue());
			_postData.Add("pt4sc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[3].CoinS - _ChkPt[2].CoinS)) + randQue.Dequeue());
			_postData.Add("pt4bc", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + (_ChkPt[3].CoinC - _ChkPt[2].CoinC)) + randQue.Dequeue());
			_postData.Add("pt4cpt", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _point4) + randQue.Dequeue());
			_postData.Add("ctp", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _plusGetCoinPoint) + randQue.Dequeue());
			_postData.Add("rhp", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _Life) + randQue.Dequeue());
			_postData.Add("fp", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _pcTimeBonus) + randQue.Dequeue());
			_postData.Add("tp", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _pPointBonus) + randQue.Dequeue());
			_postData.Add("jd", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _distSave.Trim()) + randQue.Dequeue());
			_postData.Add("jp", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _otherBonus) + randQue.Dequeue());
			_postData.Add("gpt", randQue.Dequeue() + serv.EncryptRJ128(_pStrTime, _pStrKey,  "" + _pTotalGetCoin) + randQue.Dequeue());
			// The request starts only once the dictionary is complete, and phase 2 makes Update
			// wait for its reply.
			serv.setUp(30f);
			coroutine = serv.setResult(_postData);
			StartCoroutine(coroutine);
			httpConnectPhase = 2;
		}
	}
	
	/// <summary>
	/// Runs one step of the result tally per call from the CLEAR_EFFECT case. Most steps first
	/// count resultWaitFrame down, then reveal one element, add that item to UserData.Score, and
	/// count its score up or shrink a stamp before moving on. The END step switches gsc to RESULT.
	/// </summary>
	void clearEffect()
	{
		switch(clearEffectState){
		// Grows the meta header to full width, then moves on.
		case ClearEffectState.INITIALIZE:
			if(gsc.state == GameSystemController.State.CLEAR_EFFECT){
				bg_dialog.gameObject.SetActive(true);
				result_meta_header.gameObject.SetActive(true);
				if(result_meta_header.rectTransform.localScale.x < 1f){
					PopCalc(ref result_meta_header, 1);
				}else{
					clearEffectState = ClearEffectState.DISP_LABEL_HEADER;
				}
			}
			break;
		// Grows a placeholder dialog, and once it reaches full scale swaps in the real result
		// dialog.
		case ClearEffectState.DISP_LABEL_HEADER:
				result_title_text.text = "ステージクリア！";
				result_header_container.SetActive(true);
				if(result_dialog_dummy.rectTransform.localScale.x < 1f){
					PopCalc(ref result_dialog_dummy, 1);
				}else{
					result_dialog.gameObject.SetActive(true);
					result_dialog_dummy.gameObject.SetActive(false);
					clearEffectState = ClearEffectState.DISP_LABEL_TIME;
				}
			break;
		// Pattern for the label steps: with skip set the wait is zeroed, otherwise one frame is
		// taken off per call; at 0 the label shows and the wait is reloaded for the next step.
		case ClearEffectState.DISP_LABEL_TIME://クリアタイム
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_clear_time_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_TIME;
			}
			break;
		// Writes the clear time, subtracts the time cost from the score, and resets the count-up
		// for the next step.
		case ClearEffectState.DISP_TIME:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				int[] _pTime = serv.getDivideTime(gsc.playTimer);
				result_minute_text.text = string.Format("{0:00}", _pTime[0]);
				result_second_text.text = string.Format("{0:00}", _pTime[1]);
				result_mirisecond_text.text = string.Format("{0:00}", _pTime[2]);
				result_clear_time_container.SetActive(true);
				// The time cost is whole seconds times TimeRate, clamped at 0; playTimer 95.7
				// gives 50000 - 9500 = 40500, and 520 seconds clamps to 0.
				UserData.Score -= (int)(Math.Floor(gsc.playTimer) * TimeRate);
				if(UserData.Score < 0){
					UserData.Score = 0;
				}
				calcCount = 1;
				result_clear_time_score_text.text = "" + 0;
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_TIME_SCORE;
			}
			break;
		// Counts the displayed number up toward UserData.Score, reading the previous value back
		// from the text.
		case ClearEffectState.DISP_TIME_SCORE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_clear_time_score_container.SetActive(true);
				int _preDispNum = int.Parse(result_clear_time_score_text.text);
				// The step size is ceil(calcCount / 5) squared: 1 for frames 1 to 5, 4 for 6 to
				// 10, 9 for 11 to 15, so after 15 frames 5 + 20 + 45 = 70 is shown. The last step
				// is cut so the text lands exactly on the target, and skip jumps there at once.
				int _calcNum = (int)Math.Pow(Math.Ceiling(calcCount / 5.0f), 2);
				if(UserData.Score < (_preDispNum + _calcNum)){
					_calcNum = UserData.Score - _preDispNum;
				}
				int _nextDispNum;
				if(effectSkipFlg){
					_nextDispNum = UserData.Score;
				}else{
					_nextDispNum = _preDispNum + _calcNum;
				}
				result_clear_time_score_text.text = "" + _nextDispNum;
				if(_nextDispNum < UserData.Score){
					calcCount++;
				}else{
					calcCount = 1;
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_TIME_NEW;
				}
			}
			break;
		// New-record marks come from the flags parsed from the server's result reply.
		case ClearEffectState.DISP_TIME_NEW:
			if(UserData.NewTimeFlg){
				result_clear_time_new_label.SetActive(true);
			}
			clearEffectState = ClearEffectState.DISP_LABEL_DISTANCE;
			break;
		case ClearEffectState.DISP_LABEL_DISTANCE://飛距離
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_distance_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_DISTANCE;
			}
			break;
		// Adds the distance bonus, floor(reduced distance * JumpRate), to the score; 3.33 adds 33.
		case ClearEffectState.DISP_DISTANCE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				float _flyingDistDivRate = getFlyingDistDivRate(gsc.FlyingDist);
				result_distance_text.text = "" + _flyingDistDivRate.ToString("000.00");
				result_distance_container.SetActive(true);
				// Once the time step has left the score at 0, this bonus and every later one is
				// left out, so the total stays 0.
				if(UserData.Score != 0){
					UserData.Score += (int)Math.Floor(_flyingDistDivRate * JumpRate);
				}
				calcCount = 1;
				result_distance_score_text.text = "" + 0;
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_DISTANCE_SCORE;
			}
			break;
		case ClearEffectState.DISP_DISTANCE_SCORE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_distance_score_container.SetActive(true);
				int _preDispNum = int.Parse(result_distance_score_text.text);
				int _calcNum = (int)Math.Pow(Math.Ceiling(calcCount / 5.0f), 2);
				// The target is recomputed from gsc.FlyingDist with the same formula that was
				// added to the score.
				float _flyingDistDivRate = getFlyingDistDivRate(gsc.FlyingDist);
				float _partFinalRate = _flyingDistDivRate * JumpRate;
				int _otherBonus = (int)Math.Floor(_partFinalRate);	
				if(_otherBonus < (_preDispNum + _calcNum)){
					_calcNum = _otherBonus - _preDispNum;
				}
				int _nextDispNum;
				if(effectSkipFlg){
					_nextDispNum = _otherBonus;
				}else{
					_nextDispNum = _preDispNum + _calcNum;
				}
				result_distance_score_text.text = "" + _nextDispNum;
				if(_nextDispNum < _otherBonus){
					calcCount++;
				}else{
					calcCount = 1;
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_DISTANCE_NEW;
				}	
			}
			break;
		case ClearEffectState.DISP_DISTANCE_NEW:
			if(UserData.NewDistanceFlg){
				result_distance_new_label.SetActive(true);
			}
			clearEffectState = ClearEffectState.DISP_LABEL_COIN_GOLD;
			break;
		case ClearEffectState.DISP_LABEL_COIN_GOLD://画面内金コインの数
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_gold_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_COIN_GOLD;
			}
			break;
		// Adds CoinG * CoinGRate, so 2 gold adds 60; the silver and bronze steps repeat this with
		// their own rates.
		case ClearEffectState.DISP_COIN_GOLD:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_gold_text.text = "" + gsc.CoinG;
				result_coin_gold_container.SetActive(true);
				if(UserData.Score != 0){
					UserData.Score += (gsc.CoinG * CoinGRate);
				}
				calcCount = 1;
				result_coin_gold_score_text.text = "" + 0;
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_COIN_GOLD_SCORE;
			}
			break;
		case ClearEffectState.DISP_COIN_GOLD_SCORE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_gold_score_container.SetActive(true);
				int _preDispNum = int.Parse(result_coin_gold_score_text.text);
				int _calcNum = (int)Math.Pow(Math.Ceiling(calcCount / 5.0f), 2);
				int _otherBonus = gsc.CoinG * CoinGRate;	
				if(_otherBonus < (_preDispNum + _calcNum)){
					_calcNum = _otherBonus - _preDispNum;
				}
				int _nextDispNum;
				if(effectSkipFlg){
					_nextDispNum = _otherBonus;
				}else{
					_nextDispNum = _preDispNum + _calcNum;
				}
				result_coin_gold_score_text.text = "" + _nextDispNum;
				if(_nextDispNum < _otherBonus){
					calcCount++;
				}else{
					calcCount = 1;
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_COIN_GOLD_NEW;
				}	
			}
			break;
		// Coin and life items have no new-record mark, so their _NEW steps only advance.
		case ClearEffectState.DISP_COIN_GOLD_NEW:
			clearEffectState = ClearEffectState.DISP_LABEL_COIN_SILVER;
			break;
		case ClearEffectState.DISP_LABEL_COIN_SILVER://画面内銀コインの数
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_silver_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_COIN_SILVER;
			}
			break;
		case ClearEffectState.DISP_COIN_SILVER:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_silver_text.text = "" + gsc.CoinS;
				result_coin_silver_container.SetActive(true);
				if(UserData.Score != 0){
					UserData.Score += gsc.CoinS * CoinSRate;
				}
				calcCount = 1;
				result_coin_silver_score_text.text = "" + 0;
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_COIN_SILVER_SCORE;
			}
			break;
		case ClearEffectState.DISP_COIN_SILVER_SCORE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_silver_score_container.SetActive(true);
				int _preDispNum = int.Parse(result_coin_silver_score_text.text);
				int _calcNum = (int)Math.Pow(Math.Ceiling(calcCount / 5.0f), 2);
				int _otherBonus = gsc.CoinS * CoinSRate;	
				if(_otherBonus < (_preDispNum + _calcNum)){
					_calcNum = _otherBonus - _preDispNum;
				}
				int _nextDispNum;
				if(effectSkipFlg){
					_nextDispNum = _otherBonus;
				}else{
					_nextDispNum = _preDispNum + _calcNum;
				}
				result_coin_silver_score_text.text = "" + _nextDispNum;
				if(_nextDispNum < _otherBonus){
					calcCount++;
				}else{
					calcCount = 1;
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_COIN_SILVER_NEW;
				}	
			}
			break;
		case ClearEffectState.DISP_COIN_SILVER_NEW:
			clearEffectState = ClearEffectState.DISP_LABEL_COIN_BRONZE;
			break;
		case ClearEffectState.DISP_LABEL_COIN_BRONZE://画面内銅コインの数
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_bronze_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_COIN_BRONZE;
			}
			break;
		case ClearEffectState.DISP_COIN_BRONZE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_bronze_text.text = "" + gsc.CoinC;
				result_coin_bronze_container.SetActive(true);
				if(UserData.Score != 0){
					UserData.Score += gsc.CoinC * CoinCRate;
				}
				calcCount = 1;
				result_coin_bronze_score_text.text = "" + 0;
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_COIN_BRONZE_SCORE;
			}
			break;
		case ClearEffectState.DISP_COIN_BRONZE_SCORE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_coin_bronze_score_container.SetActive(true);
				int _preDispNum = int.Parse(result_coin_bronze_score_text.text);
				int _calcNum = (int)Math.Pow(Math.Ceiling(calcCount / 5.0f), 2);
				int _otherBonus = gsc.CoinC * CoinCRate;	
				if(_otherBonus < (_preDispNum + _calcNum)){
					_calcNum = _otherBonus - _preDispNum;
				}
				int _nextDispNum;
				if(effectSkipFlg){
					_nextDispNum = _otherBonus;
				}else{
					_nextDispNum = _preDispNum + _calcNum;
				}
				result_coin_bronze_score_text.text = "" + _nextDispNum;
				if(_nextDispNum < _otherBonus){
					calcCount++;
				}else{
					calcCount = 1;
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_COIN_BRONZE_NEW;
				}	
			}
			break;
		case ClearEffectState.DISP_COIN_BRONZE_NEW:
			clearEffectState = ClearEffectState.DISP_LABEL_LIFE;
			break;
		case ClearEffectState.DISP_LABEL_LIFE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_life_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_LIFE;
			}
			break;
		case ClearEffectState.DISP_LIFE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				// Life is shown out of 3, matching the three lives set in Start.
				result_life_text.text = "" + gsc.Life + "/3";
				result_life_container.SetActive(true);
				if(UserData.Score != 0){
					UserData.Score += gsc.Life * LifeRate;
				}
				calcCount = 1;
				result_life_score_text.text = "" + 0;
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_LIFE_SCORE;
			}
			break;
		case ClearEffectState.DISP_LIFE_SCORE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_life_score_container.SetActive(true);
				int _preDispNum = int.Parse(result_life_score_text.text);
				int _calcNum = (int)Math.Pow(Math.Ceiling(calcCount / 5.0f), 2);
				int _otherBonus = gsc.Life * LifeRate;	
				if(_otherBonus < (_preDispNum + _calcNum)){
					_calcNum = _otherBonus - _preDispNum;
				}
				int _nextDispNum;
				if(effectSkipFlg){
					_nextDispNum = _otherBonus;
				}else{
					_nextDispNum = _preDispNum + _calcNum;
				}
				result_life_score_text.text = "" + _nextDispNum;
				if(_nextDispNum < _otherBonus){
					calcCount++;
				}else{
					calcCount = 1;
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_LIFE_SCORE_NEW;
				}	
			}
			break;
		case ClearEffectState.DISP_LIFE_SCORE_NEW:
			clearEffectState = ClearEffectState.DISP_MIDDLE_BORDER;
			break;
		// The middle border grows through PopCalc like a dialog before the total appears.
		case ClearEffectState.DISP_MIDDLE_BORDER:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_dialog_middle_border.gameObject.SetActive(true);
				if(result_dialog_middle_border.rectTransform.localScale.x < 1f){
					PopCalc(ref result_dialog_middle_border, 1);
				}else{
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_LABEL_TOTAL_SCORE;
				}
			}
			break;
		case ClearEffectState.DISP_LABEL_TOTAL_SCORE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_total_score_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_TOTAL_SCORE;
			}
			break;
		case ClearEffectState.DISP_TOTAL_SCORE:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_total_score_text.text = "" + UserData.Score;
				result_total_score_container.SetActive(true);
				// The total is stamped: its scale drops by 9 / resultStampWaitFrame per frame from
				// 10 until it is at most 1, then is set to exactly 1; 30 frames gives 0.3 per
				// frame.
				if(result_total_score_text.rectTransform.localScale.x > 1.0f){
					Vector3 _pScale;
					if(effectSkipFlg){
						_pScale = new Vector3(1f,1f,1f);
					}else{
						_pScale = new Vector3(result_total_score_text.rectTransform.localScale.x - (9/resultStampWaitFrame), result_total_score_text.rectTransform.localScale.y - (9/resultStampWaitFrame), result_total_score_text.rectTransform.localScale.z - (9/resultStampWaitFrame));
					}
					result_total_score_text.rectTransform.localScale = _pScale;
				}else{
					result_total_score_text.rectTransform.localScale = new Vector3(1f, 1f, 1f);
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_TOTAL_SCORE_NEW;
				}
			}
			break;
		case ClearEffectState.DISP_TOTAL_SCORE_NEW:
			if(UserData.NewTotalFlg){
				result_total_score_new_label.SetActive(true);
			}
			clearEffectState = ClearEffectState.DISP_LABEL_GET_COIN;
			break;
		case ClearEffectState.DISP_LABEL_GET_COIN:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_get_coin_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_GET_COIN;
			}
			break;
		case ClearEffectState.DISP_GET_COIN:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				// Reward coins are the final score divided by GetCoinRate and floored, so 40903
				// gives 40; the number is stamped like the total.
				result_get_coin_score_text.text = "" + (int)Math.Floor((float)UserData.Score / GetCoinRate);
				result_get_coin_container.SetActive(true);
				if(result_get_coin_score_text.rectTransform.localScale.x > 1.0f){
					Vector3 _pScale;
					if(effectSkipFlg){
						_pScale = new Vector3(1f,1f,1f);
					}else{
						_pScale = new Vector3(result_get_coin_score_text.rectTransform.localScale.x - (9/resultStampWaitFrame), result_get_coin_score_text.rectTransform.localScale.y - (9/resultStampWaitFrame), result_get_coin_score_text.rectTransform.localScale.z - (9/resultStampWaitFrame));
					}
					result_get_coin_score_text.rectTransform.localScale = _pScale;
				}else{
					result_get_coin_score_text.rectTransform.localScale = new Vector3(1f, 1f, 1f);
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_GET_COIN_NEW;
				}
			}
			break;
		case ClearEffectState.DISP_GET_COIN_NEW:
			clearEffectState = ClearEffectState.DISP_BOTTOM_BORDER;
			break;
		// The bottom border grows before the rankings appear.
		case ClearEffectState.DISP_BOTTOM_BORDER:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_dialog_bottom_border.gameObject.SetActive(true);
				if(result_dialog_bottom_border.rectTransform.localScale.x < 1f){
					PopCalc(ref result_dialog_bottom_border, 1);
				}else{
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_LABEL_TOTAL_RANKING;
				}
			}
			break;
		case ClearEffectState.DISP_LABEL_TOTAL_RANKING:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_total_ranking_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_TOTAL_RANKING;
			}
			break;
		// Rankings are the values parsed from the result reply, each stamped like the total.
		case ClearEffectState.DISP_TOTAL_RANKING:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_total_ranking_text.text = "" + UserData.RankTotal;
				result_total_ranking_container.SetActive(true);
				if(result_total_ranking_text.rectTransform.localScale.x > 1.0f){
					Vector3 _pScale;
					if(effectSkipFlg){
						_pScale = new Vector3(1f,1f,1f);
					}else{
						_pScale = new Vector3(result_total_ranking_text.rectTransform.localScale.x - (9/resultStampWaitFrame), result_total_ranking_text.rectTransform.localScale.y - (9/resultStampWaitFrame), result_total_ranking_text.rectTransform.localScale.z - (9/resultStampWaitFrame));
					}
					result_total_ranking_text.rectTransform.localScale = _pScale;
				}else{
					result_total_ranking_text.rectTransform.localScale = new Vector3(1f, 1f, 1f);
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_TOTAL_RANKING_NEW;
				}
			}
			break;
		case ClearEffectState.DISP_TOTAL_RANKING_NEW:
			clearEffectState = ClearEffectState.DISP_LABEL_TIME_RANKING;
			break;
		case ClearEffectState.DISP_LABEL_TIME_RANKING:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_time_ranking_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_TIME_RANKING;
			}
			break;
		case ClearEffectState.DISP_TIME_RANKING:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_time_ranking_text.text = "" + UserData.RankTime;
				result_time_ranking_container.SetActive(true);
				if(result_time_ranking_text.rectTransform.localScale.x > 1.0f){
					Vector3 _pScale;
					if(effectSkipFlg){
						_pScale = new Vector3(1f,1f,1f);
					}else{
						_pScale = new Vector3(result_time_ranking_text.rectTransform.localScale.x - (9/resultStampWaitFrame), result_time_ranking_text.rectTransform.localScale.y - (9/resultStampWaitFrame), result_time_ranking_text.rectTransform.localScale.z - (9/resultStampWaitFrame));
					}
					result_time_ranking_text.rectTransform.localScale = _pScale;
				}else{
					result_time_ranking_text.rectTransform.localScale = new Vector3(1f, 1f, 1f);
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_TIME_RANKING_NEW;
				}
			}
			break;
		case ClearEffectState.DISP_TIME_RANKING_NEW:
			clearEffectState = ClearEffectState.DISP_LABEL_DISTANCE_RANKING;
			break;
		case ClearEffectState.DISP_LABEL_DISTANCE_RANKING:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_distance_ranking_label.gameObject.SetActive(true);
				resultWaitFrame = resultDispWaitFrame;
				clearEffectState = ClearEffectState.DISP_DISTANCE_RANKING;
			}
			break;
		case ClearEffectState.DISP_DISTANCE_RANKING:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_distance_ranking_text.text = "" + UserData.RankDistance;
				result_distance_ranking_container.SetActive(true);
				if(result_distance_ranking_text.rectTransform.localScale.x > 1.0f){
					Vector3 _pScale;
					if(effectSkipFlg){
						_pScale = new Vector3(1f,1f,1f);
					}else{
						_pScale = new Vector3(result_distance_ranking_text.rectTransform.localScale.x - (9/resultStampWaitFrame), result_distance_ranking_text.rectTransform.localScale.y - (9/resultStampWaitFrame), result_distance_ranking_text.rectTransform.localScale.z - (9/resultStampWaitFrame));
					}
					result_distance_ranking_text.rectTransform.localScale = _pScale;
				}else{
					result_distance_ranking_text.rectTransform.localScale = new Vector3(1f, 1f, 1f);
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.DISP_DISTANCE_RANKING_NEW;
				}
			}
			break;
		case ClearEffectState.DISP_DISTANCE_RANKING_NEW:
			clearEffectState = ClearEffectState.SLIDE_LEFT_DIALOG;
			break;
		// Slides the result dialog left by 2 units per frame, or 4 with skip, and clamps at -150;
		// from -75 that takes 38 moving frames, or 19 with skip.
		case ClearEffectState.SLIDE_LEFT_DIALOG:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				float _destPosX = -150f;
				float _currentPosX = result_dialog.rectTransform.anchoredPosition.x;
				if(_currentPosX > _destPosX){
					if(effectSkipFlg){
						_currentPosX -= 4f;
					}else{
						_currentPosX -= 2f;
					}
					if(_currentPosX < _destPosX){
						_currentPosX = _destPosX;
					}
					result_dialog.rectTransform.anchoredPosition = new Vector2(_currentPosX, result_dialog.rectTransform.anchoredPosition.y);
				}else{
					result_dialog.rectTransform.anchoredPosition = new Vector2(_destPosX, result_dialog.rectTransform.anchoredPosition.y);
					resultWaitFrame = resultDispWaitFrame;
					clearEffectState = ClearEffectState.END;
				}
			}
			break;
		// Final wait, then shows the two images and the share and footer controls and hands over
		// to RESULT.
		case ClearEffectState.END:
			if(effectSkipFlg){
				resultWaitFrame = 0;
			}
			if(resultWaitFrame > 0){
				resultWaitFrame--;
			}else{
				result_img_logo.gameObject.SetActive(true);
				result_img_miku.gameObject.SetActive(true);
				social_button_container.SetActive(true);	
				result_footer_container.SetActive(true);	
				gsc.state = GameSystemController.State.RESULT;
			}
			break;
		}
	}

}
