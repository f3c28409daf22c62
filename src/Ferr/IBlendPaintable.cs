/*
 * Contract for objects a brush paints on, with begin, paint and end hooks.
 */
using UnityEngine;

namespace Ferr {
public interface IBlendPaintable {

	bool OverridePainting { get; }					//  貼り付けを上書きするかどうか
	void OnPaint(Vector3 aBrushPoint, float aBrushSize, float aBrushStrength, Color aColor);
	bool OnSetPaintObject();
	void OnBeginPaint();
	void OnEndPaint();
}
}
