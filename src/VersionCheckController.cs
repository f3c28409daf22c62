/*
 * Checks the installed app version against the one the server reports and blocks play with an
 * update dialog when they differ. Start finds the dialog's indicator, OK button, title and text,
 * shows the indicator with the button hidden, then starts DoVersionCheck. A matching version hides
 * the version panel and resets the dialog to its waiting state. GoStore opens the store page for
 * the update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class VersionCheckController : MonoBehaviour {

	public GameObject top_panel;
	public GameObject version_panel;
	private GameObject yes_btn;
	private GameObject indicator;
	private GameObject ok_button;
	private GameObject title_obj;
	private GameObject text_obj;
	private Text title;
	private Text text;

	void Start ()
	{
		// 「はい」ボタン
		this.yes_btn = GameObject.Find("VersionOKButton");
		this.indicator = GameObject.Find("VersionIndicator");
		if ( this.indicator != null )
		{
			this.indicator.SetActive(true);
		}

		// OKボタン
		this.ok_button = GameObject.Find("VersionOKButton");
		if ( this.ok_button != null )
		{
			this.ok_button.SetActive(false);
		}

		// ダイアログタイトル
		this.title_obj = GameObject.Find("VersionTitle");
		if ( this.title_obj != null )
		{
			this.title = this.title_obj.GetComponent<Text>();
		}

		// ダイアログテキスト
		this.text_obj = GameObject.Find("VersionCheckText");
		if ( this.text_obj != null )
		{
			this.text = this.text_obj.GetComponent<Text>();
		}

		this.VersionCheck();
	}

	public void VersionCheck()
	{
		this.StartCoroutine("DoVersionCheck");
	}

	public IEnumerator DoVersionCheck()
	{
		// Waits on the sound manager's instance before asking it for the app version string.
		yield return SoundManager.Instance;
		string version = SoundManager.Instance.AppVersionGet();

		MyDebug.Log( "DoVersionCheck version: " + version );

		string URL = "http://runner.example/runner_2016/c_version_get";	// バージョン
		MyDebug.Log( "DoVersionCheck url: " + URL );

		WWW result = new WWW( URL );

		MyDebug.Log( "DoVersionCheck result: " + result );
		MyDebug.Log( "DoVersionCheck result error: " + result.error );

		// The request starts when the WWW object is built; this yield resumes once it finishes, so
		// the error logged just above is read before completion.
		yield return result;

		// On a network error nothing changes: the indicator stays on and the OK button stays
		// hidden.
		if ( result.error == null )
		{
			MyDebug.Log( "DoVersionCheck result text: " + result.text );

			// The comparison is exact text equality, so any difference, including extra whitespace
			// in the response, shows the update dialog.
			if ( result.text != version )
			{
				this.top_panel.SetActive(false);
				this.version_panel.SetActive(true);

				// ダイアログタイトル
				if ( this.title != null )
				{
					this.title.text = "アップデート";
				}

				// ダイアログテキスト
				if ( this.text != null )
				{
					this.text.text = "アプリがバージョンアップされました。\nストアよりアプリのアップデートをお願いします。";
				}

				// インジケータオブジェクト
				if ( this.indicator != null )
				{
					this.indicator.SetActive(false);
				}

				// OKボタンオブジェクト
				if ( this.ok_button != null )
				{
					this.ok_button.SetActive(true);
				}
			}else{
				this.version_panel.SetActive(false);

				// ダイアログタイトル
				if ( this.title != null )
				{
					this.title.text = "通信中・・・";
				}

				// ダイアログテキスト
				if ( this.text != null )
				{
					this.text.text = string.Empty;
				}

				// インジケータオブジェクト
				if ( this.indicator != null )
				{
					this.indicator.SetActive(true);
				}

				// OKボタンオブジェクト
				if ( this.ok_button != null )
				{
					this.ok_button.SetActive(false);
				}
			}

		}
	}

	/**
		@brief ストア
	*/
	public void GoStore()
	{
		Application.OpenURL("market://details?id=jp.co.elbenor.butsukarunner");
	}
}
