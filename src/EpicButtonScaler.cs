/*
 * Shrinks this object's RectTransform to ScaleDownPercent while the EpicButton on the same object
 * is pressed, and restores full size on release. Without an EpicButton on the same object, nothing
 * is hooked.
 */
using UnityEngine;
using UnityEngine.UI;

public class EpicButtonScaler : MonoBehaviour
{
    private EpicButton _btn;
	public float ScaleDownPercent = 0.98f;

    void Awake()
    {
        _btn = GetComponent<EpicButton>();
        if (_btn != null)
        {
            _btn.onPointerDown += HandlePointerDown;
            _btn.onPointerUp += HandlePointerUp;
        }
    }

    private void HandlePointerDown(EpicButton btn)
    {
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(ScaleDownPercent, ScaleDownPercent, 1.0f);
    }
    private void HandlePointerUp(EpicButton btn)
    {
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
    }
  
}
