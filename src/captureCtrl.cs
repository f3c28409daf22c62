/*
 * Saves screenshot.png from a coroutine on the given behaviour, after waiting for the end of the
 * frame so that rendering has finished.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 画面キャプチャ
/// </summary>
public static class captureCtrl
{
	//呼び出し元でフレームの最後まで待ってから保存する
	public static void CaptureScreen(MonoBehaviour owner)
	{
		owner.StartCoroutine(Capture());
	}

	static IEnumerator Capture()
	{
		yield return new WaitForEndOfFrame();
		Application.CaptureScreenshot("screenshot.png");
	}
}
