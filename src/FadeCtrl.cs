/*
 * Fades a full-screen Image's alpha toward opaque (fadeOut) or clear (fadeIn) over half a second.
 * Each Update moves the alpha one step and stops moving it once it reaches 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面のフェードイン・フェードアウト
/// Fadeオブジェクト(全画面のImage)にアタッチ
/// </summary>
public class FadeCtrl : MonoBehaviour {
	public float fadealpha;		// 現在のアルファ値

	const float FADE_TIME = 0.5f;	// フェードにかかる時間
	Image fadeImage;
	float fadeDir;				// 1:フェードアウト -1:フェードイン

	void Awake () {
		fadeImage = GetComponent<Image>();
		fadealpha = fadeImage.color.a;
	}

	void Update () {
		if (fadeDir == 0) {
			return;
		}
		// At 60 fps one frame changes the alpha by about 1/60 / 0.5 ≈ 0.033, so a full fade takes
		// about 30 frames. Clamp01 keeps the last step from overshooting 0 or 1.
		fadealpha = Mathf.Clamp01(fadealpha + fadeDir * Time.deltaTime / FADE_TIME);
		Color col = fadeImage.color;
		fadeImage.color = new Color(col.r, col.g, col.b, fadealpha);
		if (fadealpha <= 0.0f || fadealpha >= 1.0f) {
			fadeDir = 0;
		}
	}

	public void fadeOut () {
		fadeDir = 1;
	}

	public void fadeIn () {
		fadeDir = -1;
	}
}
