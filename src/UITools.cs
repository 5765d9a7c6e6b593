using UnityEngine;
using System.Collections;

public static class UITools {
	/// <summary>
	/// Returns the anchor span as a fraction of the parent. With anchors 0.25 to 0.75 the result is
	/// 0.5.
	/// </summary>
	public static float GetPercentOfParentWidth (RectTransform rect) { // I am very sorry about this name but I need to be able to distinguish between a normalized and a pixel value
		return rect.anchorMax.x - rect.anchorMin.x;
	}
	
	public static float GetPercentOfParentHeight (RectTransform rect) { // I am very sorry about this name but I need to be able to distinguish between a normalized and a pixel value
		return rect.anchorMax.y - rect.anchorMin.y;
	}

	/// <summary>
	/// Screen.width * fraction gives real pixels only when the parent spans the full screen width.
	/// With a span of 0.5 on a 1200-wide screen, the result is 600.
	/// </summary>
	public static float GetCurrentPixelWidth(RectTransform rect) {
		return Screen.width * GetPercentOfParentWidth(rect);
	}

	public static float GetCurrentPixelHeight(RectTransform rect) {
		return Screen.height * GetPercentOfParentHeight(rect);
	}

	public static void Shift (GameObject uiObj, float xAdj, float yAdj = 0f) {
		// Throws if uiObj has no RectTransform.
		Shift(uiObj.GetComponent<RectTransform>(), xAdj, yAdj);
	}

	/// <summary>
	/// Moves relative to the current anchored position. MoveTo sets an absolute position instead.
	/// </summary>
	public static void Shift (RectTransform rectTransform, float xAdj, float yAdj) {
		Vector2 current = rectTransform.anchoredPosition;
		rectTransform.anchoredPosition = new Vector2(current.x + xAdj, current.y + yAdj);
	}

	public static void MoveTo (GameObject uiObj, Vector2 newPosition) {
		MoveTo(uiObj.GetComponent<RectTransform>(), newPosition);
	}

	public static void MoveTo (RectTransform rectTransform, Vector2 newPosition) {
		rectTransform.anchoredPosition = newPosition;
	}

	/// <summary>
	/// Computes the shifted position without applying it.
	/// </summary>
	public static Vector2 GetNewPosition (GameObject uiObj, float xAdj, float yAdj) {
		Vector2 current = uiObj.GetComponent<RectTransform>().anchoredPosition;
		return new Vector2(current.x + xAdj, current.y + yAdj);
	}

	public static Rect GetRectTransformPixelSize (RectTransform rectTransform) {
		// Always measures against the battle canvas, whatever canvas the rect sits under.
		// CanvasManager.instance.canvasBattle must exist.
		return RectTransformUtility.PixelAdjustRect(rectTransform, CanvasManager.instance.canvasBattle.GetComponent<Canvas>());
	}

	/// <summary>
	/// Fades the element, adjusting alpha of the given canvas rendered every every frame
	/// </summary>
	/// <returns>The element fade routine.</returns>
	/// <param name="canvas">Canvas you want to be faded.</param>
	/// <param name="duration">Duration, in seconds.</param>
	/// <param name="startAlpha">Starting alpha.</param>
	/// <param name="endAlpha">Ending alpha.</param>
	/// <param name="acceleration">Acceleration towards endAlpha each frame.</param>
	public static IEnumerator FadeElementRoutine(CanvasGroup canvas, float duration, float startAlpha = 1, float endAlpha = 0, float acceleration = 1) {
		// Uses real time, so the fade still runs while Time.timeScale is 0. For a fade from 1 to 0
		// over 2 s, at 0.5 s alpha is 0.75. The final alpha equals endAlpha only when acceleration
		// is 1.
		float percent = 0;
		float startTime = Time.realtimeSinceStartup;
		canvas.alpha = startAlpha;

		// The step that reaches percent 1 still yields once before the routine ends.
		while (percent < 1) {
			percent = Mathf.Clamp01( (Time.realtimeSinceStartup - startTime) / duration );
			float newAlpha = startAlpha + (percent * acceleration * (endAlpha - startAlpha));
			canvas.alpha = newAlpha;
			yield return null;
		}
	}

	/// <summary>
	/// Slides the element, adjusting anchored position of the given rectTransform every every frame
	/// </summary>
	/// <returns>The element slide routine.</returns>
	/// <param name="transform">Transform you want to be slid.</param>
	/// <param name="startPosition">Starting position.</param>
	/// <param name="endPosition">Ending position.</param>
	/// <param name="duration">Duration, in seconds.</param>
	public static IEnumerator SlideElementRoutine(RectTransform transform, Vector2 startPosition, Vector2 endPosition, float duration) {
		// Real time again, so the slide runs while the game is paused. It lands exactly on
		// endPosition when percent reaches 1.
		float percent = 0;
		float startTime = Time.realtimeSinceStartup;
		transform.anchoredPosition = startPosition;

		while (percent < 1) {
			percent = Mathf.Clamp01( (Time.realtimeSinceStartup - startTime) / duration );
			float xPosition = startPosition.x + (percent * (endPosition.x - startPosition.x));
			float yPosition = startPosition.y + (percent * (endPosition.y - startPosition.y));
			transform.anchoredPosition = new Vector2(xPosition, yPosition);
			yield return null;
		}
	}

	/// <summary>
	/// Sets the rectTransform's local position's z-axis to 0, which fixes an issue with the UI not being sorted correctly.
	/// </summary>
	/// <param name="rectTransform">The desired rect transform that needs z axis set to 0</param>
	public static void SetZeroZ(RectTransform rectTransform) {
		rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0);
	}
}
