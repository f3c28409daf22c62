/*
 * Fetches the player's coin count from the server and shows the raw response text in the
 * "user_coin" label. Awake publishes the component through the static instance, and Start caches
 * the label if the scene has one. GetCoin runs the request as a coroutine and returns its handle,
 * so callers can yield on it.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UserCoinController : MonoBehaviour {

	public static UserCoinController instance;		// 自分のインスタンス作成
	private Text user_coin;		// ユーザー保有コイン表示用

	void Awake()
	{
		instance = this;
	}

	void Start ()
	{
		if ( GameObject.Find("user_coin") != null )
		{
			this.user_coin = GameObject.Find("user_coin").GetComponent<Text>();
			Debug.Log( this.user_coin.text );
		}
	}

	/// <summary>
	/// Void wrapper that starts the same request and drops the returned Coroutine handle.
	/// </summary>
	public void _GetCoin()
	{
		this.GetCoin();
	}

	/**
		@brief ユーザー保有コインを取得
	*/
	public Coroutine GetCoin()
	{
		return StartCoroutine( GetUserCoin() );
	}

	public IEnumerator GetUserCoin()
	{
		string URL = "http://runner.example/runner_2016/c_user_coin/get_coin";	// ユーザーコイン取得
		Dictionary<string, string> post = new Dictionary<string, string>();
		// The uid sent is the stored id minus its last 10 characters, so a 15-character id sends
		// its first 5. An id of 10 characters or fewer sends no uid field at all.
		if ( PlayerPrefs.GetString("user_id", string.Empty).Length >= 11 )
		{
			post.Add("uid", PlayerPrefs.GetString("user_id", string.Empty).Remove(PlayerPrefs.GetString("user_id", string.Empty).Length - 10, 10));
		}
		WWWForm form = new WWWForm();
		foreach ( KeyValuePair<string, string> post_arg in post )
		{
			form.AddField( post_arg.Key, post_arg.Value );
		}
		WWW www = new WWW( URL, form );

		yield return www;

		if ( www.error == null )
		{
			GoogleAnalyticsController.instance.SendScreen( "UnityAds" );	// GoogleAnalyticsに画面ビュー送信

			// The label is looked up again here, so a label that exists by now is updated even if
			// Start found none.
			if ( GameObject.Find("user_coin") != null )
			{
				this.user_coin = GameObject.Find("user_coin").GetComponent<Text>();
			}

			if ( this.user_coin != null )
			{
				this.user_coin.text = www.text;
			}
Debug.Log( this.user_coin );
Debug.Log( www.text );
		}
	}

}
