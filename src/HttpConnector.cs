/*
 * Runs server requests as coroutines and exposes their outcome through state, which callers poll,
 * and through getResponse. Each request sets CONNECTING and starts a real-time clock; Update turns
 * an overlong request into TIMEOUT. Replies are sorted by substring: BAN, then NG, then
 * maintenance_flag, otherwise OK. All requests share one state, timer and response, so they are
 * meant to run one at a time, with setUp resetting them in between. The rest are helpers: a
 * minutes, seconds and hundredths split, a simple JSON value lookup, random strings, an MD5 hex
 * digest and time-keyed AES encryption.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;
using System.IO;

/// <summary>
/// 通信クラス
/// </summary>
public class HttpConnector : MonoBehaviour
{
	/// <summary>
	/// 通信状態の取得
	/// </summary>
	public State state { get; set; }

	//HTTP接続で用いるオブジェクト
	WWW httpObj = null;
	/// <summary>
	/// 0 means no request is being timed; Update checks this before comparing.
	/// </summary>
	float startTime = 0;
	float timeLimit = 30f;
	string response;

	public enum State
	{
		WAITING,
		CONNECTING,
		OK,
		NG,
		BAN,
		MAINTENANCE,
		NOTREACHABLE,
		TIMEOUT
	};
	
	/// <summary>
	/// 起動時
	/// </summary>
	void Start ()
	{
		//通信の初期化
		setUp();
	}

	void Update ()
	{
		// realtimeSinceStartup is not scaled, so a request still times out while timeScale is 0.
		// It uses the limit set by setUp, 30 seconds by default.
		if (state == State.CONNECTING && 
			startTime > 0 && 
			Time.realtimeSinceStartup - startTime > timeLimit) {
			MyDebug.Log ("TIME OUT");
			state = State.TIMEOUT;
			startTime = 0;
			httpObj = null;
		}
	}

	/// <summary>
	/// 通信の初期化
	/// </summary>
	public void setUp(float tLimit = 30f){
		// Resets the shared fields between requests; response becomes empty, not null.
		httpObj = null;
		state = State.WAITING;
		startTime = 0;
		response = string.Empty;
		timeLimit = tLimit;
	}

	/// <summary>
	/// 通信状態の取得
	/// </summary>
	public string getResponse()
	{
		return response;
	}

	/// <summary>
	/// ネット接続状態の取得
	/// </summary>
	public bool GetNetworkReachability()
	{
		if ( Application.internetReachability == NetworkReachability.NotReachable )
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// ユーザースタミナの取得
	/// </summary>
	public IEnumerator getUserStamina(string uid)
	{
		// The clock starts before the reachability check, so an unreachable result ends the
		// request immediately.
		state = State.CONNECTING;
		startTime = Time.realtimeSinceStartup;

		if ( GetNetworkReachability() == false )
		{
			state = State.NOTREACHABLE;
			yield break;
		}
		else
		{
			string url = "http://runner.example/runner_2016/c_user_stamina";
			
			WWWForm form = new WWWForm();
			form.AddField( "uid", uid ) ;
			
			// Passing a form makes the request a POST.
			httpObj = new WWW(url,form);
			
			//Yieldすることで、データのダウンロードが終わるまで待つ。
			yield return httpObj;
			
			//エラーなしならファイルの保存完了
			if(httpObj.error == null)
			{

				MyDebug.Log(httpObj.text);
				
				//BANされている場合
				if(httpObj.text.IndexOf("BAN")!=-1){
					state = State.BAN;
				}
				else if (httpObj.text.IndexOf("NG") == -1 ){ 
					// レスポンスにNGが含まれていない場合はOK
					response = httpObj.text;

					// メンテナンス中でない場合
					if (httpObj.text.IndexOf("maintenance_flag") == -1)
					{
						state = State.OK;
					}
					else
					{
						state = State.MAINTENANCE;
					}

				}else{
					response =  httpObj.text;
					state = State.NG;
				}

			}
			else
			{
				// On a transport error, response is left unchanged.
				state = State.NG;
			}
		}
		
	}
	
	/// <summary>
	/// ユーザースタミナの消費
	/// </summary>
	public IEnumerator setUserStamina(string uid, int stage_type)
	{
		state = State.CONNECTING;
		startTime = Time.realtimeSinceStartup;

		if ( GetNetworkReachability() == false )
		{
			state = State.NOTREACHABLE;
			yield break;
		}
		else
		{
			string url = "http://runner.example/runner_2016/c_user_stamina/stamina_use";
			
			WWWForm form = new WWWForm();
			form.AddField( "uid", uid ) ;
			// The stage type is sent as its decimal text, so 2 is sent as "2".
			form.AddField( "stg_type", "" + stage_type ) ;
			
			httpObj = new WWW(url,form);
			
			//Yieldすることで、データのダウンロードが終わるまで待つ。
			yield return httpObj;
			
			//エラーなしならファイルの保存完了
			if(httpObj.error == null)
			{
				MyDebug.Log(httpObj.text);
				
				//BANされている場合
				if(httpObj.text.IndexOf("BAN")!=-1){
					state = State.BAN;
				}
				else if (httpObj.text.IndexOf("NG") == -1 ){ 
					// レスポンスにNGが含まれていない場合はOK
					response = httpObj.text;

					// メンテナンス中でない場合
					if (httpObj.text.IndexOf("maintenance_flag") == -1)
					{
						state = State.OK;
					}
					else
					{
						state = State.MAINTENANCE;
					}

				}else{
					response =  httpObj.text;
					state = State.NG;
				}
			}
			else
			{
				MyDebug.Log(httpObj.text);
				state = State.NG;
			}
		}
		
	}

	/// <summary>
	/// ゲームオーバー
	/// </summary>
	public IEnumerator setGameOver(string uid)
	{
		state = State.CONNECTING;
		startTime = Time.realtimeSinceStartup;

		if ( GetNetworkReachability() == false )
		{
			state = State.NOTREACHABLE;
			yield break;
		}
		else
		{
			string url = "http://runner.example/runner_2016/c_game_over";
			
			WWWForm form = new WWWForm();
			form.AddField( "uid", uid ) ;
			
			httpObj = new WWW(url,form);
			
			//Yieldすることで、データのダウンロードが終わるまで待つ。
			yield return httpObj;
			
			//エラーなしならファイルの保存完了
			if(httpObj.error == null)
			{
				MyDebug.Log(httpObj.text);
				
				//BANされている場合
				if(httpObj.text.IndexOf("BAN")!=-1){
					state = State.BAN;
				}
				else if (httpObj.text.IndexOf("NG") == -1 ){ 
					// レスポンスにNGが含まれていない場合はOK
					response = httpObj.text;

					// メンテナンス中でない場合
					if (httpObj.text.IndexOf("maintenance_flag") == -1)
					{
						state = State.OK;
					}
					else
					{
						state = State.MAINTENANCE;
					}

				}else{
					response =  httpObj.text;
					state = State.NG;
				}

			}
			else
			{
				state = State.NG;
			}
		}
		
	}
	
	/// <summary>
	/// サーバー時間
	/// </summary>
	public IEnumerator getServerTime()
	{
		state = State.CONNECTING;
		startTime = Time.realtimeSinceStartup;

		if ( GetNetworkReachability() == false )
		{
			state = State.NOTREACHABLE;
			yield break;
		}
		else
		{
			string url = "http://runner.example/runner_2016/c_server_time";
			
			// No form is given, so this is a GET with no parameters.
			httpObj = new WWW(url);
			
			//Yieldすることで、データのダウンロードが終わるまで待つ。
			yield return httpObj;
			
			//エラーなしならファイルの保存完了
			if(httpObj.error == null)
			{
				MyDebug.Log(httpObj.text);
				
				//BANされている場合
				if(httpObj.text.IndexOf("BAN")!=-1){
					state = State.BAN;
				}
				else if (httpObj.text.IndexOf("NG") == -1 ){ 
					// レスポンスにNGが含まれていない場合はOK
					response = httpObj.text;

					// メンテナンス中でない場合
					if (httpObj.text.IndexOf("maintenance_flag") == -1)
					{
						state = State.OK;
					}
					else
					{
						state = State.MAINTENANCE;
					}

				}else{
					response =  httpObj.text;
					state = State.NG;
				}
			}
			else
			{
				state = State.NG;
			}
		}
		
	}
	
	/// <summary>
	/// リザルト送信用
	/// </summary>
	public IEnumerator setResult(Dictionary<string, string> postData)
	{
		state = State.CONNECTING;
		startTime = Time.realtimeSinceStartup;

		if ( GetNetworkReachability() == false )
		{
			state = State.NOTREACHABLE;
			yield break;
		}
		else
		{
			string url = "http://runner.example/runner_2016/c_my_rank/point_update";

			WWWForm form = new WWWForm();
			
			// Each dictionary entry becomes one form field, so keys are never duplicated.
			foreach (var post_arg in postData) {
				form.AddField( post_arg.Key, post_arg.Value ) ;
			}
			
			httpObj = new WWW(url,form);
			
			//Yieldすることで、データのダウンロードが終わるまで待つ。
			yield return httpObj;
			
			//エラーなしならファイルの保存完了
			if(httpObj.error == null)
			{
				MyDebug.Log(httpObj.text);
				
				//BANされている場合
				if(httpObj.text.IndexOf("BAN")!=-1){
					state = State.BAN;
				}
				else if (httpObj.text.IndexOf("NG") == -1 ){ 
					// レスポンスにNGが含まれていない場合はOK
					response = httpObj.text;

					// メンテナンス中でない場合
					if (httpObj.text.IndexOf("maintenance_flag") == -1)
					{
						state = State.OK;
					}
					else
					{
						state = State.MAINTENANCE;
					}

				}else{
					response =  httpObj.text;
					state = State.NG;
				}
			
			}
			else
			{
				// Only debug builds copy the error text into response; release builds leave
				// response as it was.
				if (Debug.isDebugBuild)
				{
					MyDebug.Log("error:" + httpObj.error);
					response = httpObj.error;
				}
				state = State.NG;


			}
		}
		

	}
	
	/// <summary>
	/// タイム分割
	/// </summary>
	public int[] getDivideTime(float time){
		
		// Returns minutes, seconds and hundredths. For example, 125.5 gives 125.5/60 = 2.09, so 2
		// minutes; 125.5 % 60 = 5.5, so 5 seconds; and 0.5*100 gives 50 hundredths.
		int[] clearTime = new int[3];
		
		//分
		clearTime[0] = (int)Math.Floor(time / 60);
		//秒
		clearTime[1] = (int)Math.Floor(time % 60);
		//ミリ秒
		clearTime[2] = (int)((time % 1) * 100);
		
		//タイム補正
		if (clearTime[2] == 100) {
			// A hundredths value of 100 carries into seconds, and 60 seconds carries into minutes.
			clearTime[2] = 0;
			clearTime[1] = (int)Math.Floor(time % 60) + 1;
			
			if (clearTime[1] == 60) {
				
				clearTime[1] = 0;
				clearTime[0] = (int)Math.Floor(time / 60) + 1;
				
			}
		}
		return clearTime;
	}
	
	/// <summary>
	/// 指定したJsonパラメーターのvalueを取得
	/// </summary>
	public string getJsonParam(string json, string keyName)
	{
		// Finds the first occurrence of keyName anywhere in the text and reads up to the next
		// comma or closing brace. For example, {"stamina":"5","max":10} with key stamina splits to
		// "5" and then trims it to 5. A missing key gives index -1, and Substring throws.
		int keyIndex = json.IndexOf(keyName);
		string fromKey = json.Substring(keyIndex);

		string[] byColon = fromKey.Split(':');
		string[] byComma = byColon[1].Split(',');
		string[] byBrace = byComma[0].Split('}');


		return byBrace[0].Trim( '\"' );
	}
	
	/// <summary>
	/// ランダム文字
	/// </summary>
	public Queue<string> strRand (int len, int num)
	{
		// 62 characters, so each random 32-bit value is reduced modulo 62.
		string letters = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
		StringBuilder strBuilder = new StringBuilder(len * num);
		RandomNumberGenerator r = RandomNumberGenerator.Create();
		byte[] rb = new byte[4];
		
		for (int i = 0; i < len*num; i++)   
		{   
			r.GetBytes(rb);
			int p = (int)(BitConverter.ToUInt32(rb, 0) % (uint)letters.Length);   
			Char c = letters[p];
			strBuilder.Append(c);   
		}   

		Queue<string> queue = new Queue<string>(num);
		string randomText = strBuilder.ToString();
		
		for (int i = 0; i < num; i++) {
			// Cuts one random run of len*num characters into num pieces; len 3 and num 2 give two
			// 3-character strings.
			queue.Enqueue(randomText.Substring((i*len),len));
		}
		
		return queue;
	}
	
	/// <summary>
	/// MD5文字列生成
	/// </summary>
	public string calcMd5 (string srcStr)
	{
		// Produces 32 lowercase hex characters, two for each of the 16 hash bytes.
		System.Security.Cryptography.MD5 md5=new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] bytSrc=Encoding.UTF8.GetBytes(srcStr);
		byte[] bytHash=md5.ComputeHash(bytSrc);
		StringBuilder sb=new StringBuilder();

		foreach(byte b in bytHash)
		{
			sb.Append(b.ToString("x2"));
		}
		
		return sb.ToString();
	}
	
	/// <summary>
	/// 暗号化    
	/// </summary>
	public string EncryptRJ128(string sTime, string prm_iv, string prm_text_to_encrypt)
	{
		// トリム
		prm_text_to_encrypt = prm_text_to_encrypt.Trim();

		// 秒を00秒にしてあげる(2秒ぐらい経っても暗号が解読できるようにしている。)
		string[] aryTime = sTime.Split(':');
		// Keeps only the first two colon-separated parts and sets the seconds to zero. For
		// example, 12:34:56 becomes 12:34:00, so calls within the same minute derive the same key.
		string newTime = aryTime[0]+":"+aryTime[1]+":00"; 

		// キー作成
		TimeSpan  dtUnixBaseTime = DateTime.Parse(newTime).ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Seconds since the Unix epoch in UTC; this number, with a fixed suffix, is hashed to form
		// the key.
		double unixTime = dtUnixBaseTime.TotalSeconds;
		string key = calcMd5(unixTime + "SALT_PLACEHOLDER");

		// Rijndaelオブジェクトの作成
		var r = new System.Security.Cryptography.RijndaelManaged();
		// 暗号化方式、キーの長さ、ブロック暗号利用モードの設定
		r.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		r.Mode = System.Security.Cryptography.CipherMode.ECB;
		r.KeySize = 128;
		r.BlockSize = 128;
		

		// キーをAscii文字コードに変換
		byte[] keyBytes = System.Text.Encoding.ASCII.GetBytes(key);
		// The key is the 32-character hex digest, so it is 32 ASCII bytes.
		r.Key = keyBytes;


		// 文字列暗号化
		System.Security.Cryptography.ICryptoTransform encryptor = r.CreateEncryptor();
		System.IO.MemoryStream ms = new System.IO.MemoryStream();
		System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(
			ms, encryptor, System.Security.Cryptography.CryptoStreamMode.Write );
		
		byte[] plainBytes = Encoding.ASCII.GetBytes(prm_text_to_encrypt);
		
		cs.Write(plainBytes, 0, plainBytes.Length);
		cs.FlushFinalBlock();
		// Base64 keeps the ciphertext safe to send as a text form field.
		byte[] encrypted = ms.ToArray();
		
		return System.Convert.ToBase64String( encrypted );
	}
	
	
	public  IEnumerator SocialShare (int resultScore)
	{
		MyDebug.Log("SocialShare1");
		Application.CaptureScreenshot("ss_butsukarunner.png");
		// Waits for the end of the frame so the screenshot request can run before the share.
		yield return new WaitForEndOfFrame();
        string text = string.Empty;
        string url = "http://www.portal.example/runner/";
		string time_url = "http://runner.example/runner_2016/c_server_time";
		
		WWW result = new WWW(time_url);
		yield return result;
		
		// If the time request fails, text stays empty and the share still goes ahead with only the
		// URL and image.
		if(result.error == null)
		{
			MyDebug.Log(result.text);
			
			// ParseExact throws if the server text is not in exactly this format.
			DateTime now_time = DateTime.ParseExact(result.text, "yyyy-MM-dd HH:mm:ss", null);
			DateTime last_time = DateTime.ParseExact("2015-02-16 00:00:00", "yyyy-MM-dd HH:mm:ss", null);
			
			MyDebug.Log(now_time);
			MyDebug.Log(last_time);
			
			// The server's time, not the device clock, decides which of the two messages is
			// shared.
			if( now_time <= last_time ){
				text = "「SNOW MIKU ブツカランナー」に参戦中！ランキング上位10名には特製グッズが貰えるよ！詳しくはサイトをチェック！#ブツカランナー ";
			}else{
				text = "Android/iOSアプリ「ブツカランナー」に参戦中！ダッシュとジャンプで誰よりも早くゴールを目指そう！詳しくはサイトをチェック！ #ブツカランナー ";
			}
		}
		
		
		
		// The path under persistentDataPath where this code expects the screenshot to be saved.
		string texture_url = Application.persistentDataPath + "/ss_butsukarunner.png" ;

        SocialConnector.Share(text, url, texture_url);
		MyDebug.Log("SocialShare2");
	}
}
