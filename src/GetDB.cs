using UnityEngine;
using LitJson;
using UnityEngine.UI;


/// <summary>
/// 接続先情報表示クラス
/// </summary>
public class GetDB : MonoBehaviour
{
	//表示用テキスト
	public Text uil;

	// Use this for initialization
	void Awake ()
	{
		if (Debug.isDebugBuild)
		{
			uil.text = "http://runner.example/runner_2016".Substring(7) + "\n" + SystemInfo.operatingSystem;
		}
		else
		{
			uil.text = string.Empty;
		}
		
	}
}
