using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// One pooled popup. SetParams stores the values, CustomActivate shows the message at the world
/// position, and StartPopup runs its life: shown for durationSeconds, faded out when asked, then
/// recycled to the pool.
/// </summary>
public class Popup : MonoBehaviour {

    public TextMeshProUGUI textMsg;
    public CanvasGroup canvasGroup;

    private PopupParams _popupParams;
    private RectTransform _rectTransform;

    public void SetParams(PopupParams p) {
        _popupParams = p;
    }

    public void CustomActivate() {
        if (_rectTransform == null) {
            _rectTransform = GetComponent<RectTransform>();
        }

        textMsg.text = _popupParams.msg;
        canvasGroup.alpha = 1f;

        // The popup lives in the canvas, so the world position becomes the anchored position that
        // puts it there.
        _rectTransform.anchoredPosition = EpicUtils.ConvertWorldPositionToLocal_Rect(_popupParams.worldPosition, _rectTransform);
    }

    public void StartPopup() {
        StartCoroutine(PopupRoutine());
    }

    private IEnumerator PopupRoutine() {
        bool realTime = _popupParams.useRealTime;

        float startTime = GetTime(realTime);
        while (GetTime(realTime) - startTime < _popupParams.durationSeconds) {
            yield return null;
        }

        if (_popupParams.fadeOut && _popupParams.fadeOutDuration > 0) {
            startTime = GetTime(realTime);
            float percent = 0f;
            while (percent < 1f) {
                percent = Mathf.Clamp01((GetTime(realTime) - startTime) / _popupParams.fadeOutDuration);
                canvasGroup.alpha = 1f - percent;
                yield return null;
            }
        }

        ObjectPool.Recycle(gameObject);
    }

    private static float GetTime(bool realTime) {
        return realTime ? Time.realtimeSinceStartup : Time.time;
    }
}
