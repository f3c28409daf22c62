/*
 * Keeps the player's stamina in sync with the server and counts down to the next recovery. Start
 * either opens the ban panel or, when the stamina display exists, fetches stamina. GetUserStamina
 * stores the count and the last recovery time. SetStaminaTimes then reads the server clock and
 * sets stamina_time to the seconds left until that recovery time plus five minutes. Update ticks
 * that value down each frame and refetches when it goes negative, and SetUserStamina spends
 * stamina before loading the chosen stage scene.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UserStaminaController : MonoBehaviour {

	public static UserStaminaController instance;		// 自分のインスタンス作成
	private GameObject stamina_time_obj;	// スタミナ回復時間（残り）のオブジェクト
	/// <summary>
	/// Seconds until the next recovery. It can come out negative when the server time is past the
	/// recovery point, which makes Update refetch on its next frame.
	/// </summary>
	private float stamina_time;				// スタミナ回復時間（残り）
	private Text stamina_min_label;			// ユーザー現在スタミナ
	private Text stamina_max_label;			// ユーザー最大スタミナ
	private Text stamina_time_minute;		// スタミナ回復時間（残り）分
	private Text stamina_time_second;		// スタミナ回復時間（残り）秒
	private int stamina_min;				// ユーザー現在スタミナ
	private int stamina_max;				// ユーザー最大スタミナ
	/// <summary>
	/// Server timestamp text in "yyyy-MM-dd HH:mm:ss" form, or empty when the server returned no
	/// stamina object.
	/// </summary>
	private string last_ecovery_time;		// ユーザー最終スタミナ回復日時

	void Awake()
	{
		instance = this;
	}

	void Start ()
	{
		MyDebug.Log( PlayerPrefs.GetString("user_id", string.Empty) );

		// A ban flag stored by an earlier stamina response makes this scene open the ban panel
		// instead of loading stamina.
		if ( PlayerPrefs.GetInt("ban_user",0) == 1 )
		{
			ServerNotificationController.instance.OpenBanPanel();
		}else{
			stamina_time = 0;
			this.stamina_time_obj = GameObject.Find("stamina_time_obj");
			Debug.Log( this.stamina_time_obj );
			if ( this.stamina_time_obj != null )
			{
				this.stamina_min_label = GameObject.Find("stamina_min").GetComponent<Text>();
				this.stamina_max_label = GameObject.Find("stamina_max").GetComponent<Text>();
				this.stamina_time_minute = GameObject.Find("stamina_time_minute").GetComponent<Text>();
				this.stamina_time_second = GameObject.Find("stamina_time_second").GetComponent<Text>();
				this.stamina_time_minute.text = "0";
				this.stamina_time_second.text =	"00";
				this.GetStamina();
			}
		}
	}

	void Update ()
	{
		if ( ServerNotificationController.instance.maintenance )
		{
			return;
		}

		// Ten or more stamina counts as full: the countdown is hidden and neither the timer nor a
		// refetch runs.
		if ( 9 < this.stamina_min )
		{
			// スタミナ最大
			this.stamina_time_obj.SetActive(false);
			return;
		}

		// スタミナ回復時間
		if ( this.stamina_min < 10 && this.stamina_time_obj != null )
		{
			// スタミナ最大未満はスタミナ自然回復
				this.stamina_time_obj.SetActive(true);
		}
		// Resetting to 300 before the request keeps later frames from starting another fetch while
		// this one is in flight. SetStaminaTimes then overwrites it with the server-derived value.
		if ( this.stamina_time < 0f && this.stamina_time_obj != null )
		{
			this.stamina_time = 300;
			this.GetStamina();
		}
		this.stamina_time -= Time.deltaTime;
		if ( this.stamina_time_minute != null )
		{
			// Example: 125.4 seconds left shows minute "2" and second "05".
			this.stamina_time_minute.text = String.Format( "{0:0}", Math.Floor(this.stamina_time / 60f) );
			this.stamina_time_second.text =	String.Format( "{0:00}", Math.Floor(this.stamina_time % 60f) );
		}
	}

	void OnApplicationPause( bool pauseStatus )
	{
		// Refetch on resume, since Update does not tick while the app is paused.
		if ( !pauseStatus )
		{
			this.GetStamina();
		}
	}

	/**
		@brief ユーザースタミナの現在時刻との時間差を取得
	*/
	public void SetStaminaTime()
	{
		StartCoroutine("SetStaminaTimes");
	}

	/**
		@brief ユーザースタミナを取得
	*/
	public void GetStamina()
	{
		StartCoroutine("GetUserStamina");
	}

	/**
		@brief ユーザースタミナを消費する
	*/
	public void SetStaminaMin()
	{
		StartCoroutine("SetUserStamina");
	}

	/**
		@brief ユーザースタミナを取得する（現在地）
	*/
	public int GetUserStaminaMin()
	{
		return this.stamina_min;
	}

	/**
		@brief ユーザースタミナを取得する（最大値）
	*/
	public int GetUserStaminaMax()
	{
		return this.stamina_max;
	}

	/**
		@brief ユーザースタミナの現在時刻との時間差を計算
	*/
	public IEnumerator SetStaminaTimes()
	{
		// Worked example: a last recovery of 12:00:00 and a server time of 12:03:20 give 12:05:00
		// minus 12:03:20, so stamina_time becomes 100 seconds. At full stamina it is zeroed
		// instead.
		if ( this.stamina_min < 10 )
		{
			string URL = "http://runner.example/runner_2016/c_server_time";	// サーバー現在時刻

			WWW result = new WWW( URL );

			yield return result;

			// Without a stored recovery time nothing is recomputed, and the previous stamina_time
			// stays.
			if ( result.error == null && this.last_ecovery_time != null && this.last_ecovery_time != string.Empty )
			{
				DateTime now_time = DateTime.ParseExact( result.text, "yyyy-MM-dd HH:mm:ss", null );
				DateTime last_recovery_time = DateTime.ParseExact( this.last_ecovery_time, "yyyy-MM-dd HH:mm:ss", null );
				DateTime five_minutes_later = last_recovery_time.AddMinutes(5);
				TimeSpan ts = five_minutes_later - now_time;
				this.stamina_time = (float)ts.TotalSeconds;
			}
		}else{
			this.stamina_time = 0;
		}
	}

	/**
		@brief ユーザースタミナを取得
	*/
	public IEnumerator GetUserStamina()
	{
		string URL = "http://runner.example/runner_2016/c_user_stamina";	// ユーザースタミナ取得
		WWWForm form = new WWWForm();
		try{
			if ( PlayerPrefs.GetString("user_id", string.Empty) != string.Empty )
			{
				if ( PlayerPrefs.GetString("user_id", string.Empty).Length >= 11 )
				{
					// The stored id is sent with its last 10 characters removed. A non-empty id of
					// 10 characters or fewer adds no uid field, while an empty id sends an empty
					// one.
					form.AddField("uid", PlayerPrefs.GetString("user_id", string.Empty).Remove(PlayerPrefs.GetString("user_id", string.Empty).Length - 10, 10));
				}
			}else{
				form.AddField("uid", string.Empty);
			}
			
		}catch( UnityException e ){
			MyDebug.Log( e );
		}
		WWW result = new WWW( URL, form );

		yield return result;

		if ( result.error == null )
		{
			if ( result.text != string.Empty )
			{
				// Any response containing "NG" is ignored and leaves the current stamina
				// untouched.
				if ( result.text.IndexOf("NG") == -1 )
				{
					try{
						// A response containing "BAN" sets the persistent ban flag and reloads the
						// top menu. A later response without it clears a set flag and reloads the
						// menu again.
						if ( result.text.IndexOf("BAN") >= 0 )
						{
							PlayerPrefs.SetInt("ban_user",1);
							SceneManager.LoadScene("TopMenu");
						}else{
							if ( PlayerPrefs.GetInt("ban_user",0) == 1 )
							{
								PlayerPrefs.SetInt("ban_user",0);
								SceneManager.LoadScene("TopMenu");
							}
							// Removing the brackets turns a one-element JSON array into a single
							// object that JSONObject can turn into a dictionary.
							char[] removeChars = { '[', ']' };
							string user_stamina = result.text;
							foreach ( char c in removeChars )
							{
								user_stamina = user_stamina.Replace( c.ToString(), string.Empty );
							}

							JSONObject json = new JSONObject( user_stamina );
							if ( !json.IsNull )
							{
								Dictionary<string,string> dic = json.ToDictionary();
								if ( dic.Count > 0 )
								{
									// The count feeds Update's full-stamina check and the recovery
									// time feeds SetStaminaTimes, so both are stored before the
									// countdown calculation starts.
									this.stamina_min_label.text = dic["befor_stamina"];
									this.stamina_min = int.Parse(dic["befor_stamina"]);
									this.last_ecovery_time = dic["last_ecovery_time"];

									// ユーザースタミナの現在時刻との時間差を計算
									this.SetStaminaTime();
								}
							}else{
								this.stamina_min_label.text = "0";
								this.stamina_min = 0;
								this.last_ecovery_time = string.Empty;
							}
						}
					}catch( UnityException e ){
						MyDebug.Log( e );
					}
				}
			}
		}else{
			// On a network error the display and count drop to zero, which Update treats as below
			// full, so it shows the countdown.
			this.stamina_min_label.text = "0";
			this.stamina_min = 0;
		}
	}

	/**
		@brief ユーザースタミナを消費する
	*/
	public IEnumerator SetUserStamina()
	{
		string URL = "http://runner.example/runner_2016/c_user_stamina/stamina_use";
		WWWForm form = new WWWForm();
		if ( PlayerPrefs.GetString("user_id", string.Empty) != string.Empty )
		{
			if ( PlayerPrefs.GetString("user_id", string.Empty).Length >= 11 )
			{
				form.AddField("uid", PlayerPrefs.GetString("user_id", string.Empty).Remove(PlayerPrefs.GetString("user_id", string.Empty).Length - 10, 10));
			}
			// stg_type is the stage choice kept in PlayerPrefs; it also picks the scene loaded on
			// success.
			form.AddField("stg_type", PlayerPrefs.GetString("stg_type", string.Empty));
		}else{
			form.AddField("uid", string.Empty);
			form.AddField("stg_type", string.Empty);
		}
		WWW result = new WWW( URL, form );

		yield return result;

		if ( result.error == null )
		{
			// On success the stamina is refetched, the tap guard is lifted and the stage scene is
			// loaded; for example, stg_type "3" loads "sc3". A reply containing "NG" does nothing
			// further.
			if ( result.text.IndexOf("NG") == -1 )
			{
				this.GetStamina();
				StageSelectController.instance.OffTapGuard();

				string stg_type = PlayerPrefs.GetString("stg_type", string.Empty);
				SceneManager.LoadScene( "sc" + stg_type );
			}
		}else{
			// On a network error no scene change happens: the stage select screen gets its tap
			// guard lifted and fades back in.
			GoogleAnalyticsController.instance.SendScreen( "Stamina Use" );	// GoogleAnalyticsに画面ビュー送信

			StageSelectController.instance.OffTapGuard();
			StageSelectController.instance.DoFadeIn();
		}
	}


	/**
		@brief ユーザースタミナを補充する（デバッグ用）
	*/
	public void SetUserStaminaDebug()
	{
		// Both this starter and the coroutine check isDebugBuild, so release builds never send
		// this request.
		if ( Debug.isDebugBuild )
		{
			this.StartCoroutine("DoSetUserStaminaDebug");
		}
	}

	/**
		@brief ユーザースタミナを補充する（デバッグ用）
	*/
	public IEnumerator DoSetUserStaminaDebug()
	{
		if ( Debug.isDebugBuild )
		{
			var mInput = GameObject.Find ("StaminaInput").GetComponent<InputField>();

			string URL = "http://runner.example/runner_2016/c_develop_user/user_stamina_update";
			WWWForm form = new WWWForm();
			if ( PlayerPrefs.GetString("user_id", string.Empty) != string.Empty )
			{
				if ( PlayerPrefs.GetString("user_id", string.Empty).Length >= 11 )
				{
					form.AddField("uid", PlayerPrefs.GetString("user_id", string.Empty).Remove(PlayerPrefs.GetString("user_id", string.Empty).Length - 10, 10));
				}
				// The recovery amount comes from the StaminaInput field and defaults to "10" when
				// it is blank. With no stored user id the form is sent without fields.
				if ( mInput.text != string.Empty )
				{
					form.AddField("recovery", mInput.text);
				}else{
					form.AddField("recovery", "10");
				}
			}
			WWW result = new WWW( URL, form );

			yield return result;
		}
	}

}
