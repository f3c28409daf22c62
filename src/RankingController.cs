/*
 * Runs the ranking screen. It opens and closes the ranking panel, fetches a ranking list from the
 * game server for the rank type stored in PlayerPrefs, and fills a grid of row objects with rank
 * icons, names and scores. OpenPanel and ChangeRankType both go through OpenRanking, which uses
 * list_make_flag to block a second fetch, clears old rows, then starts the GetRanking coroutine.
 * GetRanking reads the player's own entry from the last JSON element and stores the parsed rank in
 * user_ranking, which RankingPresent checks before it asks the server for a serial. Replies that
 * start with BAN, NG or a maintenance marker send control to the top menu, the name-registration
 * controller or the callback panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake so other scripts reach this component through RankingController.instance.
	/// If several instances wake, the last one to wake is kept.
	/// </summary>
	public static RankingController instance;

	public Sprite[] flame_image = new Sprite[3];
	public Sprite[] rank_image = new Sprite[2];
	/// <summary>
	/// Index 0 marks the selected rank-type button and index 1 marks the unselected ones, as
	/// applied in SetButton.
	/// </summary>
	public Sprite[] button_image = new Sprite[2];

	public GameObject navi;
	public GameObject stage_panel;
	public GameObject ranking_panel;
	public GameObject ranking_data_obj;
	public GameObject ranking_grid;
	public GameObject player_data_obj;
	public GameObject scroll_view;
	public GameObject call_back_panel;
	public GameObject present_view;
	public GameObject ui_grid;

	/// <summary>
	/// Holds the player's own rank from the last successful fetch, or 999999 when the server gives
	/// no next-rank target. RankingPresent requests a serial only when this is 10 or less.
	/// </summary>
	int user_ranking;
    Text user_id;
    Text user_password;

    /// <summary>
    /// Set while a GetRanking fetch is running. OpenRanking returns at once while it is set, and
    /// the success, error, maintenance and fallback paths of GetRanking clear it again.
    /// </summary>
    bool list_make_flag = false;

    Image ranking_all;
    Image ranking_jump;
    Image ranking_time;

	static Dictionary<string, int> dict;
	static Dictionary<string, int> dict_jump;
	static Dictionary<string, int> dict_time;

	void Awake ()
	{

		instance = this;
	}

	void Start ()
	{
		// GameObject.Find only returns active objects, so these three buttons must be active when
		// Start runs.
		ranking_all = GameObject.Find ("ranking_all").GetComponent<Image> ();
		ranking_jump = GameObject.Find ("ranking_jump").GetComponent<Image> ();
		ranking_time = GameObject.Find ("ranking_time").GetComponent<Image> ();
		SetButton ();

		// Start leaves the ranking panel, callback panel and present view hidden. ClosePanel also
		// destroys rows left from an earlier fetch.
		ClosePanel ();
		CloseCallBackPanel ();
		ClosePresentPanel ();
	}
    
    public void SetButton(){
        // Defaults to "1" when nothing is stored. For example, "2" highlights only the time
        // button. Any value other than 1 to 3 leaves all sprites as they were.
        string user_rank= PlayerPrefs.GetString("rank_type","1");
        switch(user_rank){
            case("1"):
                ranking_all.sprite = button_image[0];
                ranking_time.sprite = button_image[1];
                ranking_jump.sprite = button_image[1];
                break;
            case("2"):
                ranking_all.sprite = button_image[1];
                ranking_time.sprite = button_image[0];
                ranking_jump.sprite = button_image[1];
                break;
            case("3"):
                ranking_all.sprite = button_image[1];
                ranking_time.sprite = button_image[1];
                ranking_jump.sprite = button_image[0];
                break;
        }
    }

	//ランキング種類の切替(1:総合 2:タイム 3:飛距離)
	public void ChangeRankType (string rank_type)
	{
		// GetRanking posts this stored value as rank_type, so the list reloads for the new type.
		// If a fetch is already running, OpenRanking returns and the new type applies only on the
		// next open.
		PlayerPrefs.SetString ("rank_type", rank_type);
		OpenRanking ();
	}

	public void OpenPanel ()
	{
		ranking_panel.SetActive (true);
		stage_panel.SetActive (false);
		navi.SetActive (true);

		OpenRanking ();
	}

	public void ClosePanel ()
	{
		DeleteRanking ();
		CloseCallBackPanel ();
		ranking_panel.SetActive (false);
	}

	public void OpenCallBackPanel ()
	{
		scroll_view.SetActive (false);
		call_back_panel.SetActive (true);
	}

	public void CloseCallBackPanel ()
	{
		scroll_view.SetActive (true);
		call_back_panel.SetActive (false);
	}

	public void OpenPresentPanel ()
	{
		present_view.SetActive (true);
	}

	public void ClosePresentPanel ()
	{
		present_view.SetActive (false);
	}

	public void GetRankingPresent ()
	{
		StartCoroutine ("RankingPresent");
	}

	public void DeleteRanking ()
	{
        // ignore stays 0, so the test ignore < i only skips the first child of ui_grid. Of the
        // other children, only rows named with RankingData_ (the clones made in GetRanking) are
        // destroyed. Destroy takes effect at the end of the frame, so these rows stay in the grid
        // until then.
        int ignore = 0;
        int i = 0;
        foreach (Transform obj in ui_grid.transform)
        {
            if (ignore < i && obj.name.IndexOf("RankingData_") != -1)
            {
                Destroy(obj.gameObject);
            }
            i++;
        }

	}

	public void OpenRanking ()
	{
		if(list_make_flag){
			return;
		}

		GoogleAnalyticsController.instance.SendScreen("Open Ranking");
        SetButton();
		// The flag is set before the coroutine starts, so a repeat call in the same frame returns
		// early.
		list_make_flag = true;
		DeleteRanking ();
		StartCoroutine (GetRanking ());
	}

    public void SendMail(){
    }

	public IEnumerator GetRanking ()
	{
		// The device activity indicator stays up for the request. The finishing branches below
		// stop it.
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.InversedLarge);
		Handheld.StartActivityIndicator ();
        

		//--開始  ランキング
		string rank_type= PlayerPrefs.GetString("rank_type","1");
		string url = "http://game-server.example/runner_2016/c_my_rank/ranking_list";
		Dictionary<string, string> post = new Dictionary<string, string> ();
		// The posted uid is user_id with its last 10 characters removed, and it is sent only when
		// the id has at least 11 characters. For example, a 14-character id sends its first 4
		// characters.
		if (PlayerPrefs.GetString ("user_id", string.Empty).Length >= 11) {
			post.Add ("uid", PlayerPrefs.GetString ("user_id", string.Empty).Remove (PlayerPrefs.GetString ("user_id", string.Empty).Length - 10, 10));
		}
		post.Add("stg_type",PlayerPrefs.GetString("stg_type",string.Empty));
		post.Add("rank_type",PlayerPrefs.GetString("rank_type",""));
		WWWForm form = new WWWForm ();
		foreach (KeyValuePair<string, string> post_arg in post) {
			form.AddField (post_arg.Key, post_arg.Value);
		}
		WWW www = new WWW (url, form);
		// The coroutine pauses here until the POST completes.
		yield return www;

		string ranking_data = string.Empty;
		if (www.error == null && www.text != null) {
			Debug.Log(www.text);
			ranking_data = www.text;
			JSONObject json = new JSONObject (ranking_data);
			Debug.Log(json);
			// Replies shorter than 25 characters are not treated as a list. They fall through to
			// the BAN, NG and maintenance prefix checks below.
			if (ranking_data.Length >= 25) {
				Debug.Log ("ranking_data: " + ranking_data);
				try {
					// ban_user is set by the BAN branch below. A successful list clears it and
					// reloads TopMenu.
					if (PlayerPrefs.GetInt ("ban_user", 0) == 1) {
						PlayerPrefs.SetInt ("ban_user", 0);
						Application.LoadLevel ("TopMenu");
					}
				  
					var player = GameObject.Find("PlayerName");
					if (player != null) {
						//--itemのオジェクト
						Text player_name = GameObject.Find ("PlayerName").GetComponentInChildren<Text> ();
						Text player_rank = GameObject.Find ("PlayerRankNow").GetComponentInChildren<Text> ();
						Text player_point = GameObject.Find ("PlayerNextPoint").GetComponentInChildren<Text> ();
						// The last JSON element carries the player's own fields (my_name, my_rank,
						// next_rank_need_point). The ranking rows are elements 0 through Count-2.
						if (json [json.Count - 1] != null) {
							//--itemオブジェクトに入れる
							player_name.text = json [json.Count - 1].GetField ("my_name").str;
							player_rank.text = json [json.Count - 1].GetField ("my_rank").str + " 位";
						} else {
							player_name.text = "??";
							player_rank.text = "?? 位";
						}
						if (json [json.Count - 1] != null) {
							// "XXX" means no next-rank target. user_ranking then becomes 999999,
							// so RankingPresent will not issue a serial.
							if (json [json.Count - 1].GetField ("next_rank_need_point").str != "XXX") {
								switch (rank_type) {
								case("1"):
									// Total ranking shows grouped points, for example 12345
									// becomes "12,345 Pt".
									player_point.text = commaString (int.Parse (json [json.Count - 1].GetField ("next_rank_need_point").str)) + " Pt";
									break;
								case("2"):
									player_point.text = json [json.Count - 1].GetField ("next_rank_need_point").str;
									break;
								case("3"):
									player_point.text = json [json.Count - 1].GetField ("next_rank_need_point").str + " m";
									break;
								default:
									break;
								}
								user_ranking = int.Parse (json [json.Count - 1].GetField ("my_rank").str);
							} else {
								player_point.text = "XXX Pt";
								user_ranking = 999999;
							}
						} else {
							player_point.text = "XXX Pt";
							user_ranking = 999999;
						}
					}

					Debug.Log ("user_ranking: " + user_ranking);

					GameObject ranking_object;
					Image ranking_sprite;
					Text user_rank;
					Text user_name;
					Text user_score;
					// A Count of 1 means only the player's own entry came back, so the template
					// row shows the no-data message instead of a ranking.
					if (json.Count == 1) {
						ranking_sprite = ranking_data_obj.transform.Find ("RankingImage").GetComponentInChildren<Image> ();
						user_rank = ranking_data_obj.transform.Find ("UserRank").GetComponentInChildren<Text> ();
						user_name = ranking_data_obj.transform.Find ("UserName").GetComponentInChildren<Text> ();
						user_score = ranking_data_obj.transform.Find ("UserScore").GetComponentInChildren<Text> ();
						user_rank.text = string.Empty;
						user_name.text = "データがありません";
						user_score.text = string.Empty;
						ranking_sprite.enabled = false;
					}
					for (int i = 0; i < json.Count - 1; i++) {
						Image frame;
						// Row 0 reuses the template ranking_data_obj. Later rows are clones placed
						// under ranking_grid and named RankingData_i so DeleteRanking can find and
						// remove them.
						if (i != 0) {
							ranking_object = Instantiate (ranking_data_obj);
							if (ranking_object != null && ranking_grid != null) {
								Transform t = ranking_object.transform;
								// Assigning parent keeps the world transform, so the local
								// position, rotation and scale are reset afterwards to match the
								// grid.
								t.parent = ranking_grid.transform;
								t.localPosition = Vector3.zero;
								t.localRotation = Quaternion.identity;
								t.localScale = Vector3.one;
								ranking_object.layer = ranking_grid.layer;
							}
							ranking_object.name = "RankingData_" + i;
							ranking_sprite = ranking_object.transform.Find ("RankingImage").GetComponentInChildren<Image> ();
							user_rank = ranking_object.transform.Find ("UserRank").GetComponentInChildren<Text> ();
							user_name = ranking_object.transform.Find ("UserName").GetComponentInChildren<Text> ();
							user_score = ranking_object.transform.Find ("UserScore").GetComponentInChildren<Text> ();
							frame = ranking_object.transform.Find ("Frame").GetComponentInChildren<Image> ();
						} else {
							ranking_sprite = ranking_data_obj.transform.Find ("RankingImage").GetComponentInChildren<Image> ();
							user_rank = ranking_data_obj.transform.Find ("UserRank").GetComponentInChildren<Text> ();
							user_name = ranking_data_obj.transform.Find ("UserName").GetComponentInChildren<Text> ();
							user_score = ranking_data_obj.transform.Find ("UserScore").GetComponentInChildren<Text> ();
							frame = ranking_data_obj.transform.Find ("Frame").GetComponentInChildren<Image> ();
						}

						ranking_sprite.enabled = true;
						// Ranks 1 to 3 show an image instead of rank text. Rank r uses index r-1
						// of rank_image and flame_image, so rank 2 uses index 1 of each.
						if (int.Parse (json [i].GetField ("rank").str) < 4) {
							ranking_sprite.sprite = rank_image [int.Parse (json [i].GetField ("rank").str) - 1];
							user_rank.text = string.Empty;
							frame.sprite = flame_image [int.Parse (json [i].GetField ("rank").str) - 1];
						} else {
							user_rank.text = json [i].GetField ("rank").str + "位 ";
							ranking_sprite.enabled = false;
							frame.sprite = flame_image [3];
						}
						user_name.text = json [i].GetField ("user_name").str + " さん";
						switch (rank_type) {
						case("1"):
							user_score.text = commaString (int.Parse (json [i].GetField ("point").str)) + " Pt";
							break;
						case("2"):
						string score = json [i].GetField ("point").str;
							// Time scores have the two-character sequence backslash-b removed
							// before display.
							user_score.text = score.Replace ("\\b", string.Empty);
							break;
						case("3"):
							user_score.text = json [i].GetField ("point").str + " m";
							break;
						default:
							break;
						}
					}
					list_make_flag = false;
				} catch (UnityException e) {
					MyDebug.Log (e);
					OpenCallBackPanel ();
					list_make_flag = false;
					Handheld.StopActivityIndicator ();
				}
			} else if (ranking_data.IndexOf ("BAN") == 0) {
				MyDebug.Log ("BAN USER");
				PlayerPrefs.SetInt ("ban_user", 1);
				Application.LoadLevel ("TopMenu");
			} else if (ranking_data.IndexOf ("NG") == 0) {
				MyDebug.Log ("CHECK USER NAME");
				ClosePanel ();
				RegistUserNameController.instance.DoCheckRegistUserName ();
			} else if (ranking_data.IndexOf ("ranking_maintenance_flag") == 0) {
				MyDebug.Log ("maintenance");
				OpenCallBackPanel ();
				Text ranking_maintenance_text = GameObject.Find ("GetMessage").GetComponentInChildren<Text> ();
				// The maintenance message is read from the first JSON element.
				if (json [0] != null) {
					ranking_maintenance_text.text = json [0].GetField ("ranking_maintenance_text").str;
				}
				list_make_flag = false;
				Handheld.StopActivityIndicator ();
			} else {
				MyDebug.Log ("else");
				OpenCallBackPanel ();
				list_make_flag = false;
				Handheld.StopActivityIndicator ();
			}
			// Runs after every prefix branch, including the success path, which has no stop call
			// of its own.
			Handheld.StopActivityIndicator ();
		} else {
			// A network error or a null body leaves only the template row, showing the no-data
			// message.
			Image ranking_sprite = ranking_data_obj.transform.Find ("RankingImage").GetComponentInChildren<Image> ();
			Text user_rank = ranking_data_obj.transform.Find ("UserRank").GetComponentInChildren<Text> ();
			Text user_name = ranking_data_obj.transform.Find ("UserName").GetComponentInChildren<Text> ();
			Text user_score = ranking_data_obj.transform.Find ("UserScore").GetComponentInChildren<Text> ();
			user_rank.text = string.Empty;
			user_name.text = "データがありません";
			user_score.text = string.Empty;
			ranking_sprite.enabled = false;
			list_make_flag = false;
			Handheld.StopActivityIndicator ();
		}
	}

	public IEnumerator RankingPresent ()
	{
		string time_url = "http://game-server.example/runner_2016/c_server_time";
		WWW result = new WWW (time_url);
		yield return result;
		if (result.error == null) {
			// ParseExact throws a FormatException when the server text does not match this exact
			// pattern.
			DateTime now_time = DateTime.ParseExact (result.text, "yyyy-MM-dd HH:mm:ss", null);
			DateTime open_time = DateTime.ParseExact ("2015-02-17 00:00:00", "yyyy-MM-dd HH:mm:ss", null);
			// A serial is requested only while the server time has not passed the fixed cutoff
			// time and the stored rank is within the top 10.
			if (open_time >= now_time && user_ranking <= 10) {
				string url = "http://game-server.example/runner_2016/c_my_rank/serial_issue";
				Dictionary<string, string> post = new Dictionary<string, string> ();
				if (PlayerPrefs.GetString ("user_id", string.Empty).Length >= 11) {
					post.Add ("uid", PlayerPrefs.GetString ("user_id", string.Empty).Remove (PlayerPrefs.GetString ("user_id", string.Empty).Length - 10, 10));
				}
				post.Add("stg_type",PlayerPrefs.GetString("stg_type",string.Empty));
				WWWForm form = new WWWForm ();
				foreach (KeyValuePair<string, string> post_arg in post) {
					form.AddField (post_arg.Key, post_arg.Value);
				}
				WWW www = new WWW (url, form);
				yield return www;
				string present_data = string.Empty;
				if (www.error == null) {
					present_data = www.text;
				}
				// Any non-empty reply containing neither NG nor OUTSIDETHERANKING is treated as
				// the password and shown in the present view.
				if (present_data != string.Empty && present_data.IndexOf ("NG") == -1 && present_data.IndexOf ("OUTSIDETHERANKING") == -1) {
					present_view.SetActive (true);
					user_id = GameObject.Find ("UserId").GetComponentInChildren<Text> ();
					user_password = GameObject.Find ("UserPass").GetComponentInChildren<Text> ();
					// This shows the same trimmed id that was posted as uid.
					user_id.text = PlayerPrefs.GetString ("user_id", string.Empty).Remove (PlayerPrefs.GetString ("user_id", string.Empty).Length - 10, 10);
					user_password.text = present_data;
				}
			}
		}
	}

    public string commaString(object num){
        // Groups thousands and rounds to a whole number using the current culture, for example
        // 1234567 becomes "1,234,567".
        return string.Format("{0:#,##0}", num);
    }
}
