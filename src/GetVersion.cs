using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バージョン表示クラス
/// </summary>
public class GetVersion : MonoBehaviour
{
	//表示用テキスト
	public Text uil;
	
	//バージョン確認用
	string VersionNumber = "1.2.0";

	// Use this for initialization
	void Awake ()
	{
		uil.text = "Ver" + VersionNumber;
		
		if(SoundManager.Instance != null){
			SoundManager.Instance.AppVersionSet(VersionNumber);
		}else{
			SoundManager.Instance?.AppVersionSet("1.0.0");
		}
	}
}
