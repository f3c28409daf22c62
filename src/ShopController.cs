/*
 * Runs the shop screen: it shows a rewarded video ad and, when the ad finishes, posts a coin
 * grant, or it posts a stamina recovery purchase. Both requests take the same path: trim the
 * stored user_id, post it as uid, wait for the reply, log an analytics screen, wait on
 * UserCoinController.GetCoin, then open a result panel chosen by the server's status text. Start
 * must run while the callback panels are still active, because it finds their Text labels by name
 * before it closes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {

	public static ShopController instance;
	public GameObject shop_panel;
	public GameObject top_panel;
	public GameObject ad_callback_panel;
	public GameObject stamina_callback_panel;
	private Text st_callback;
	private Text st_before;
	private Text st_arrow;
	private Text st_after;
	private Text ad_callback;
	private Text ad_before;
	private Text ad_arrow;
	private Text ad_after;
	private Text user_coin;

	void Awake () {
		instance = this;
		// Ads are initialized only on supported platforms, and ShowAdvertisement checks support
		// again before it shows anything.
		if (UnityEngine.Advertisements.Advertisement.isSupported) { // Check if Unity Ads is supported on this platform
			UnityEngine.Advertisements.Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
		} else {
			Debug.Log ("Platform not supported");
		}
	}
		
	void Start () {
		// GameObject.Find returns only active objects, so these lookups come before the panels are
		// closed at the end of Start.
		st_callback = GameObject.Find ("st_callback").GetComponent<Text>();
		st_before = GameObject.Find ("st_before_coin").GetComponent<Text>();
		st_arrow = GameObject.Find ("st_arrow").GetComponent<Text>();
		st_after = GameObject.Find ("st_after_coin").GetComponent<Text>();
		 
		ad_callback = GameObject.Find ("ad_callback").GetComponent<Text>();
		ad_before = GameObject.Find ("ad_before_coin").GetComponent<Text>();
		ad_arrow = GameObject.Find ("ad_arrow").GetComponent<Text>();
		ad_after = GameObject.Find ("ad_after_coin").GetComponent<Text>();

		// The coin label is optional here, and both callback panels look it up again when they
		// open.
		if (GameObject.Find ("user_coin")) {
			user_coin = GameObject.Find ("user_coin").GetComponent<Text>();
		}

		CloseAdCallBackPanel ();
		CloseStaminaCallBackPanel ();
		CloseShopPanel ();
	}
	
	public void ShowAdvertisement () {
		if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo") && UnityEngine.Advertisements.Advertisement.isSupported) { 
			// HandleShowResult runs when the ad closes, and only a Finished result grants coins.
			var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
			UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
		}
	}
	
	private void HandleShowResult (UnityEngine.Advertisements.ShowResult result) {
		switch (result) {
		            case UnityEngine.Advertisements.ShowResult.Finished:
				        Debug.Log ("The ad was successfully shown.");
				        StartCoroutine(AddCoin());
				        break;

			    	case UnityEngine.Advertisements.ShowResult.Skipped:
				        Debug.Log ("The ad was skipped before reaching the end.");
				        break;

			    	case UnityEngine.Advertisements.ShowResult.Failed:
				        Debug.LogError ("The ad failed to be shown.");
				        break;
				}
	}

	public IEnumerator AddCoin() {
		string url = "http://runner.example/runner_2016/c_user_coin/coin_add";
		Dictionary<string, string> post = new Dictionary<string, string>();

		// The uid is user_id with its last 10 characters removed, and the length check keeps at
		// least one character; for example, a 15-character id sends its first 5. A shorter id
		// posts an empty form.
		if(PlayerPrefs.GetString("user_id", System.String.Empty).Length >= 11) {
			post.Add("uid", PlayerPrefs.GetString("user_id", System.String.Empty).Remove(PlayerPrefs.GetString("user_id", System.String.Empty).Length - 10, 10));
		}

		WWWForm form = new WWWForm ();
		foreach(KeyValuePair<string, string> post_arg in post){
			form.AddField(post_arg.Key, post_arg.Value);
		}
		
		WWW www = new WWW (url, form);
		yield return www;

		if (www.error == null) { 
			GoogleAnalyticsController.instance.SendScreen ("Add Coin");
			Debug.Log (www.text);

			// The panel reads the user_coin label, so it opens only after GetCoin's result has
			// been yielded.
			yield return UserCoinController.instance.GetCoin();
			OpenAdCallBackPanel (www.text);
		}
	}
	
	/// <summary>
	/// Wraps the coroutine so that a UI button can start it.
	/// </summary>
	public void DoRecoveryStamina() {
		StartCoroutine(RecoveryStamina());
	}
	
	public IEnumerator RecoveryStamina() {
		string url = "http://runner.example/runner_2016/c_user_coin/coin_stamina_max_recovery";
		Dictionary<string, string> post = new Dictionary<string, string>();

		if(PlayerPrefs.GetString("user_id", System.String.Empty).Length >= 11) { 
			post.Add("uid", PlayerPrefs.GetString("user_id", System.String.Empty).Remove(PlayerPrefs.GetString("user_id", System.String.Empty).Length - 10, 10));
		}

		WWWForm form = new WWWForm ();
		foreach(KeyValuePair<string, string> post_arg in post){
			form.AddField(post_arg.Key, post_arg.Value);
		}
		
		WWW www = new WWW (url, form);
		yield return www;
		
		if (www.error == null) {
			GoogleAnalyticsController.instance.SendScreen ("Recovery Stamina");
			
			yield return UserCoinController.instance.GetCoin();
			OpenStaminaCallBackPanel(www.text);
			Debug.Log (www.text);
		}
	}

	public void OpenShopPanel() {
		shop_panel.SetActive (true);
	}

	public void CloseShopPanel() {
		shop_panel.SetActive (false);
	}

	public void OpenAdCallBackPanel(string status) {
		if (GameObject.Find ("user_coin")) {
			user_coin = GameObject.Find ("user_coin").GetComponent<Text>();
		}

		ad_callback_panel.SetActive (true);

		// The status is the raw response text. Any value other than 0, 1 or 2 opens the panel with
		// its previous texts.
		switch(status) {
			case "0":
				ad_callback.text = "コインを獲得しました！";
				ad_after.text = user_coin.text + "コイン";
				
				ad_arrow.text = "↓";
				
				// The before value assumes a reward of 1000 coins: a label of 3500 shows 2500
				// above the arrow and 3500 below it.
				int ad_coin = int.Parse(user_coin.text) - 1000;
				ad_before.text = ad_coin + "コイン";
				break;
			case "1":
				ad_callback.text = "しばらく時間をおいて再度おためし下さい";
				ad_before.text = string.Empty;
				ad_arrow.text = string.Empty;
				ad_after.text = string.Empty;
				break;
			case "2":
				ad_callback.text = "これ以上コインを獲得できません";
				ad_before.text = string.Empty;
				ad_arrow.text = string.Empty;
				ad_after.text = string.Empty;
				break;	
		}
	}

	public void CloseAdCallBackPanel() {
		ad_callback_panel.SetActive (false);
	}

	public void OpenStaminaCallBackPanel(string status) {
		if (GameObject.Find ("user_coin")) {
			user_coin = GameObject.Find ("user_coin").GetComponent<Text>();
		}

		stamina_callback_panel.SetActive (true);

		// Status 0 is success, while 2 and 3 blank the coin lines. Any other value opens the panel
		// with its previous texts.
		switch(status) {
			case "0":
				st_callback.text = "体力を全回復しました";
				
				// The recovery costs 1000 coins here, so the before value adds them back: a label
				// of 2500 shows 3500 and then 2500.
				int st_coin = int.Parse(user_coin.text) + 1000;
				st_before.text = st_coin + "コイン";
				
				st_arrow.text = "↓";
				st_after.text = user_coin.text + "コイン";
				break;
			case "2":
				st_callback.text = "体力を回復できませんでした";
				st_before.text = string.Empty;
				st_arrow.text = string.Empty;
				st_after.text = string.Empty;
				break;
			case "3":
				st_callback.text = "体力が最大値のため回復できません";
				st_before.text = string.Empty;
				st_arrow.text = string.Empty;
				st_after.text = string.Empty;
				break;	
		}
	}
	
	public void CloseStaminaCallBackPanel() {
		stamina_callback_panel.SetActive (false);
	}

	public void OpenStagePanel() {
		top_panel.SetActive (true);

	}
	
	public void CloseStagePanel() {
		top_panel.SetActive (false);
	}
}
