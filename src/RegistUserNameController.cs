/*
 * Registers a player name with the game server and checks an existing registration. Start either
 * opens the ban panel when ban_user is set, or caches the name input and text fields that
 * CheckUserName, OnSubmit and the panel methods rely on. CheckUserName validates the typed name
 * locally and moves to a confirmation panel. SubmitUserName runs OnSubmit, which posts the name
 * and stores the server's reply as user_id. CheckRegistUserName posts the id and opens the error
 * panel on an NG reply, and debug-build methods delete the user on the server and on the device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RegistUserNameController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake. RankingController calls DoCheckRegistUserName through this reference.
	/// </summary>
	public static RegistUserNameController instance;
	InputField mInput;

	Text errorText;
	Text getName;

	public GameObject user_name_regist;
	public GameObject stage_panel;
	public GameObject regist_panel;
	public GameObject call_back_panel;
	public GameObject error_back_panel;

	// Use this for initialization
	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		// When the ban flag is set, the input fields are not cached, so mInput, errorText and
		// getName stay unassigned.
		if (PlayerPrefs.GetInt ("ban_user", 0) == 1) {
			ServerNotificationController.instance.OpenBanPanel ();
		} else {
			GameObject input_name = GameObject.Find ("NameInput");
			// The fields are cached only if NameInput is active when Start runs.
			if (input_name != null) {
				mInput = GameObject.Find ("NameInput").GetComponent<InputField> ();
				errorText = GameObject.Find ("errorText").GetComponent<Text> ();
				getName = GameObject.Find ("GetName").GetComponent<Text> ();
				CloseCallBackPanel ();
				user_name_regist.SetActive (false);
			} else {
				MyDebug.Log ("input is null");
			}
		}
		// Runs on both branches, so the error panel and the registration view always start hidden.
		CloseErrorBackPanel ();
	}

	public IEnumerator OnSubmit ()
	{
		string value = mInput.text;
		if (!IsNullOrWhiteSpace (value) && CheckName (value) == true) {
			errorText.text = string.Empty;
			string url = "http://game-server.example/runner_2016/c_user_name_regist";
			WWWForm form = new WWWForm ();
			form.AddField ("input_name", value);
			WWW result = new WWW (url, form);
			yield return result;
			// A reply containing NG counts as a failure. On success the whole reply becomes
			// user_id, which other requests later trim by 10 characters to form uid.
			if (result.error == null && result.text.IndexOf ("NG") == -1) {
				getName.text = "「" + value + "」";
				PlayerPrefs.SetString ("user_id", result.text);
				stage_panel.SetActive (true);
				user_name_regist.SetActive (false);
				UserStaminaController.instance.GetStamina ();
				TopMenuController.instance.ShowFooter ();
				LoadTopMenu ();
			} else {
				ServerNotificationController.instance.OpenNoticePanel ();
				// Invoke by name waits one second before reloading, so the notice panel stays
				// visible for that time.
				Invoke ("LoadTopMenu", 1.0f);
			}
		} else {
			user_name_regist.SetActive (true);
			MyDebug.Log ("IsNullOrWhiteSpace: " + errorText.text);
			if (IsNullOrWhiteSpace (value) || CheckName (value) == false) {
				errorText.text = "使えない文字が入力されています";
			} else {
				errorText.text = "ひらがな・カタカナ・半角英数字で入力してください";
			}
		}
	}

	public void LoadTopMenu ()
	{
		Application.LoadLevel ("TopMenu");
	}

	/// <summary>
	/// Returns true only when the name is non-empty and every character is hiragana, katakana or an
	/// ASCII letter or digit. For example, "abc" passes, while "ab c" fails because of the space.
	/// </summary>
	public bool CheckName (string name)
	{
		if (1 > name.Length || CheckMoji (name)) {
			return false;
		}
		return true;
	}

	bool CheckMoji (string name)
	{
		// Becomes true at the first character that is outside all three accepted sets.
		bool check_moji = false;
		foreach (var chr in name) {
			bool hiragana = isHiragana (chr);
			bool katakana = isKatakana (chr);
			bool eisuuji = isEisuuji (chr);
			if (hiragana == false && katakana == false && eisuuji == false) {
				check_moji = true;
				break;
			}
		}
		return check_moji;
	}

	bool CheckHiragana (string name)
	{
		bool check_moji = false;
		foreach (var chr in name) {
			bool hiragana = isHiragana (chr);
			if (hiragana == false) {
				check_moji = true;
				break;
			}
		}
		return check_moji;
	}

	bool CheckKatakana (string name)
	{
		bool check_moji = false;
		foreach (var chr in name) {
			bool katakana = isKatakana (chr);
			if (katakana == false) {
				check_moji = true;
				break;
			}
		}
		return check_moji;
	}

	bool CheckEisuuji (string name)
	{
		bool check_moji = false;
		foreach (var chr in name) {
			bool eisuuji = isEisuuji (chr);
			if (eisuuji == false) {
				check_moji = true;
				break;
			}
		}
		return check_moji;
	}

	bool CheckKanji (string name)
	{
		bool check_moji = false;
		foreach (var chr in name) {
			bool kanji = isKanji (chr);
			if (kanji == true) {
				check_moji = true;
				break;
			}
		}
		return check_moji;
	}

	bool isHiragana (char c)
	{
		return (c >= '\u3041' && c <= '\u309F')/*ひらがな*/ ||
		c == '\u30FC'/*長音*/ ||
		c == '\u30A0';
	}

	bool isKatakana (char c)
	{
		return ('\u30A0' <= c && c <= '\u30FF') /*全角カタカナ*/ ||
		('\u3099' <= c && c <= '\u309C') /*互換 */ ||
		('\u31F0' <= c && c <= '\u31FF') /*カタカナ拡張用音声記号 */;
	}

	bool isEisuuji (char c)
	{
		// Only ASCII ranges are checked here, so full-width letters and digits are rejected.
		return ('0' <= c && c <= '9') /*数字 */ ||
		('a' <= c && c <= 'z') /*英字 小文字*/ ||
		('A' <= c && c <= 'Z') /*英字 大文字*/;
	}

	bool isKanji (char c)
	{
		bool isKanji = false;
		if (Char.IsHighSurrogate (c)) /*サロゲートペア(第1文字)*/ {
			isKanji = (0xD840 <= c && c < 0xD869 && Char.IsLowSurrogate (c))	
							|| (c == 0xD869 && (0xDC00 <= c && c <= 0xDEDF));
		} else if ((0x3400 <= c && c <= 0x4DBF) ||
		  (0x4E00 <= c && c <= 0x9FCF) ||
		  (0xF900 <= c && c <= 0xFAFF)) {
			isKanji = true;
		}
		return isKanji;
	}

	public static bool IsNullOrWhiteSpace (string value)
	{
		// Trim removes surrounding whitespace, so a value of only spaces counts as blank.
		return value == null || value.Trim () == string.Empty;
	}

	public void CheckUserName ()
	{
		// The name is only checked locally here. On a pass, the registration panel is swapped for
		// the confirmation panel, and submitting still happens through SubmitUserName.
		getName.text = mInput.text;
		MyDebug.Log ("CheckUserName: " + getName.text);
		if (IsNullOrWhiteSpace (getName.text) || CheckName (getName.text) == false) {
			MyDebug.Log ("TRUE");
			errorText.text = "使えない文字が入力されています";
		} else {
			MyDebug.Log ("ELSE");
			CloseRegistPanel ();
			OpenCallBackPanel ();
		}
	}

	public void SubmitUserName ()
	{
		StartCoroutine ("OnSubmit");
	}

	internal void DoCheckRegistUserName ()
	{
		StartCoroutine ("CheckRegistUserName");
	}

	public void DoUserDelete ()
	{
		// This wipes every PlayerPrefs key, including user_id, rank_type and ban_user, before the
		// top menu reloads.
		PlayerPrefs.DeleteAll ();
		Application.LoadLevel ("TopMenu");
	}

	public IEnumerator CheckRegistUserName ()
	{
		string url = "http://game-server.example/runner_2016/c_user_stamina";
		Dictionary<string, string> post = new Dictionary<string, string> ();
		// Unlike the other requests, a short id here is sent whole instead of being omitted.
		if (PlayerPrefs.GetString ("user_id", string.Empty).Length >= 11) {
			post.Add ("uid", PlayerPrefs.GetString ("user_id", string.Empty).Remove (PlayerPrefs.GetString ("user_id", string.Empty).Length - 10, 10));
		} else {
			post.Add ("uid", PlayerPrefs.GetString ("user_id", string.Empty));
		}
		WWWForm form = new WWWForm ();
		foreach (KeyValuePair<string, string> post_arg in post) {
			form.AddField (post_arg.Key, post_arg.Value);
		}
		WWW www = new WWW (url, form);
		yield return www;
		// Only an NG reply opens the error panel. Network errors cause no visible change.
		if (www.error == null && www.text.IndexOf ("NG") != -1) {
			OpenErrorBackPanel ();
		}
	}

	public void RegistUserName ()
	{
		string user_id = string.Empty;
		if (PlayerPrefs.GetString ("user_id", string.Empty) != string.Empty) {
			user_id = PlayerPrefs.GetString ("user_id", string.Empty);
		}
		// The registration view is shown only when no user_id is stored.
		if (user_id == string.Empty) {
			user_name_regist.SetActive (true);
			call_back_panel.SetActive (false);
			stage_panel.SetActive (false);
		}
	}

	public void OpenRegistPanel ()
	{
		regist_panel.SetActive (true);
	}

	public void CloseRegistPanel ()
	{
		regist_panel.SetActive (false);
	}

	public void OpenCallBackPanel ()
	{
		call_back_panel.SetActive (true);
	}

	public void CloseCallBackPanel ()
	{
		call_back_panel.SetActive (false);
	}

	public void OpenErrorBackPanel ()
	{
		error_back_panel.SetActive (true);
		user_name_regist.SetActive (true);
		stage_panel.SetActive (false);
		Debug.Log ("OpenErrorBackPanel");
		// The top menu is also closed through TopMenuController, so only the registration error
		// view remains visible.
		TopMenuController.instance.CloseTop();
	}

	public void CloseErrorBackPanel ()
	{
		error_back_panel.SetActive (false);
		user_name_regist.SetActive (false);
	}

	public void DebugUserDelete ()
	{
		// The debug check is repeated inside the coroutine as well.
		if (Debug.isDebugBuild) {
			if (PlayerPrefs.GetString ("user_id", string.Empty) == string.Empty) {
				return;
			}
			StartCoroutine ("DoDebugUserDelete");
		}
	}

	public IEnumerator DoDebugUserDelete ()
	{
		if (Debug.isDebugBuild) {
			string url = "http://game-server.example/runner_2016/c_develop_user/user_delete";
			Dictionary<string, string> post = new Dictionary<string, string> ();
			if (PlayerPrefs.GetString ("user_id", string.Empty).Length >= 11) {
				post.Add ("uid", PlayerPrefs.GetString ("user_id", string.Empty).Remove (PlayerPrefs.GetString ("user_id", string.Empty).Length - 10, 10));
			}
			WWWForm form = new WWWForm ();
			foreach (KeyValuePair<string, string> post_arg in post) {
				form.AddField (post_arg.Key, post_arg.Value);
			}
			WWW www = new WWW (url, form);
			yield return www;
			// user_id is cleared whatever the server replied, then the top menu reloads.
			PlayerPrefs.SetString ("user_id", string.Empty);
			Application.LoadLevel ("TopMenu");
		}
	}
}
