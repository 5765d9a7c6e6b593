/*
 * Attaches the DisablerDynamicUIManager instance to this object's RectTransform, passing the
 * configured header and body alpha overrides. This happens right away on enable, or once in
 * LateUpdate when attachEndOfFrame has been set and the dynamic UI is inactive.
 */
using UnityEngine;

public class DisablerLoaderUIManager : MonoBehaviour
{
    public float alphaHeaderOverride;
    public float alphaBodyOverride;

    [HideInInspector]
    public bool attachEndOfFrame;

    void OnEnable()
    {
        if (DisablerDynamicUIManager.instance == null)
        {
            return;
        }

        DisablerDynamicUIManager.instance.AttachTo(gameObject.GetComponent<RectTransform>(), alphaHeaderOverride, alphaBodyOverride, true);
    }

    void LateUpdate()
    {
        if (attachEndOfFrame == false)
        {
            return;
        }

		// The flag is cleared before the activity check, so a request is used up even when the
		// attach is skipped.
		attachEndOfFrame = false;

		if (DisablerDynamicUIManager.instance.gameObject.activeInHierarchy == true)
        {
            return;
        }

        DisablerDynamicUIManager.instance.AttachTo(gameObject.GetComponent<RectTransform>(), alphaHeaderOverride, alphaBodyOverride, false);
    }
}
