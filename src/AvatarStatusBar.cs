/*
 * Shows a lock image and star images for an avatar button and, once linked, listens to that
 * button's toggle events. The locked flag set by the two Show methods is checked first by the
 * toggle handler.
 */
using UnityEngine;

public class AvatarStatusBar : MonoBehaviour {
	public GameObject imageLock;
	public GameObject imageStars0;
	public GameObject imageStars1;
	public GameObject imageStars2;
	public GameObject imageStars3;

	EpicButtonAvatar _parentAvatar;
	bool _locked;

	public void ShowAsLocked () {
		_locked = true;
		
		imageLock.SetActive(true);
		// Only the three higher star images are hidden while locked; imageStars0 is left as it is,
		// and unlocking does not turn any star image back on.
		imageStars1.SetActive(false);
		imageStars2.SetActive(false);
		imageStars3.SetActive(false);
	}

	public void ShowAsUnlocked () {
		_locked = false;
		
		imageLock.SetActive(false);
	}

	public void LinkParentAvatar (EpicButtonAvatar btnParentAvatar) {
		_parentAvatar = btnParentAvatar;
		_parentAvatar.onToggleChange += HandleToggle_EpicButtonAvatar;
	}

	/// <summary>
	/// Handles the toggle of the parent avatar button.
	/// </summary>
	/// <param name="toggled">If set to <c>true</c> toggled.</param>
	void HandleToggle_EpicButtonAvatar (bool toggled) {
		if (_locked) {
			return;
		}
	}
}
