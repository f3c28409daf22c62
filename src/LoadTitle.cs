using UnityEngine;

/// <summary>
/// シーン切替処理
/// ホームボタンから呼びだされる処理を記載
/// </summary>
public class LoadTitle : MonoBehaviour {
	public FadeCtrl fadeCtrl;
	
	//初期化
	void Awake () {
		fadeCtrl = GameObject.Find("Fade").GetComponent<FadeCtrl>();
	}

	/// <summary>
	/// タイトルシーンに移動処理
	/// </summary>
	public void OnClick () {
		fadeCtrl.fadeOut();
		Invoke("LoadTitleScene",0.5f);
	}
	
	/// <summary>
	///  タイトルへ
	/// </summary>	
	public void LoadTitleScene () {
		GoogleAnalyticsController.instance.SendScreen("TopMenu");
		Application.LoadLevel("TopMenu");
	}
}
