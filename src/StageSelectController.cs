/*
 * Handles leaving the menu for a stage. It checks stamina through UserStaminaController, saves the
 * chosen stage type, blocks input with a tap guard, stops the music, records the stage number in
 * SoundManager and then spends stamina. DoFadeOut and DoFadeIn each pair the fade with the
 * activity indicator and the stage UI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageSelectController : MonoBehaviour {
	public static StageSelectController instance;
	
	public GameObject tap_guard;
	public GameObject stage_select_panel;
	public GameObject stage_ui;
	
	public ScrollRect scroll_view;
	public HorizontalLayoutGroup scroll_grid;

	private List<Transform> scroll_list;
	private Image next;
	private Image prev;
	private Image glow_n;
	private Image glow_p;
	private Text error_message; 
	
	private int nowStage;
	private int stageNum;

	public FadeCtrl fadeCtrl;
	
	void Awake () {
		instance = this;
		fadeCtrl = GameObject.Find("Fade").GetComponent<FadeCtrl>();
		
	}

	void Start () {
		nowStage = 1;
		// The stage count is the number of children under StageList.
		stageNum = GameObject.Find ("StageList").transform.childCount;

		fadeCtrl = GameObject.Find("Fade").GetComponent<FadeCtrl>();
		error_message = GameObject.Find ("errorMessage").GetComponent<Text> ();
		StartCoroutine ("SetStageView");

		CloseStagePanel ();
		OffTapGuard ();
	}

	public void SetStageView() {
		GameObject obj = GameObject.Find("stage_select4");
		
		if(obj!=null){
			obj.SetActive (true);
		}
	}

	public void OpenStagePanel() {

		// When stamina is below 1, the selection panel opens instead of a game loading. Otherwise,
		// the last saved stg_type is loaded after a fade-out.
		if (UserStaminaController.instance.GetUserStaminaMin () < 1) {
			stage_select_panel.SetActive (true);
		} else {
			string stg_type = PlayerPrefs.GetString ("stg_type", string.Empty);
			Debug.Log (stg_type);
			
			DoFadeOut();
			LoadGame (stg_type);
		}
	}

	public void CloseStagePanel() {
		stage_ui.SetActive (false);
	}

	public void LoadGame(string stg_type) {
		// Repeats the stamina check so that direct calls stop here too.
		if (UserStaminaController.instance.GetUserStaminaMin () < 1) {
				return;
		}
		PlayerPrefs.SetString ("stg_type", stg_type);

		// The tap guard blocks further taps while the load is in progress.
		OnTapGuard ();
		if (SoundManager.Instance != null) {
			GoogleAnalyticsController.instance.SendScreen ("Load Game " + stg_type);
		SoundManager.Instance.StopBGM();
			// stg_type has to be numeric, since it becomes the stage number that StageSelGet
			// returns.
			SoundManager.Instance.StageSelSet(int.Parse(stg_type));
		}
		UserStaminaController.instance.SetStaminaMin ();
	}

	public	void OnTapGuard () {
		tap_guard.SetActive (true);
	}
	
	public	void OffTapGuard () {
		tap_guard.SetActive (false);
	}

	public void DoFadeOut() {
		fadeCtrl.fadeOut();
		Handheld.StartActivityIndicator();
		stage_ui.SetActive (false);
	}
	
	public void DoFadeIn() {
		fadeCtrl.fadeIn();
		Handheld.StopActivityIndicator();
		stage_ui.SetActive (true);
	}
}
