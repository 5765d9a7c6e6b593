/*
 * Runs as a coroutine to make sure the free-crate slot holds a crate. On first launch it creates
 * the crate and unlocks it at once; otherwise it starts the unlock with server time if that has
 * not begun. It then shows the crate in one of two states. With no time left, the crate shows a
 * gold frame and background, a glow and an open lid with "Tap to Open". Otherwise it shows a white
 * frame on a blue background, a countdown and a closed lid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class CrateFreeUI : MonoBehaviour {
	public Image imageFrameLeft;
	public Image imageFrameRight;
	public EpicButton btnCrate;
	public Image imageBackground;
    public Animator animatorGlow;
	public TextMeshProUGUI textCrateFree;

    public CrateUI crateUI;

    void Awake() {
	}

	public IEnumerator UpdateCrate() {
		Crate theCrate = PlayerManager.instance.GetCrateInSlot(PlayerManager.Free_Crate_Slot);
        if (theCrate == null) { // first launch (free crate not created)
            
            // Waits for the free crate to be created, then reads the slot again. If it is still
            // empty, the error is logged and the coroutine stops.
            yield return (StartCoroutine(PlayerManager.instance.AddFreeCrate()));

            theCrate = PlayerManager.instance.GetCrateInSlot(PlayerManager.Free_Crate_Slot);

            if (theCrate == null) {
                Debug.LogError("Attempted to add FREE crate, but still null!");
                yield break;
            }

			theCrate.UnlockNow();

		} else if (!theCrate.hasStartedUnlock) {

			// StartUnlock is passed as a callback to the server-time routine, so the unlock starts
			// from synced time.
			yield return (StartCoroutine(GameManager.instance.GetServerTimeRoutine(theCrate.StartUnlock)));

		}

		if (theCrate.GetTimeLeft(GameManager.instance.syncedUtcNow).TotalHours <= 0) {
			// The animator is only touched while the object is active in the hierarchy; the
			// colours and text are set either way.
			if (gameObject.activeInHierarchy) {
				animatorGlow.SetBool ("Glow", true);
			}
            
			Color gold = new Color(1.00f, 0.89f, 0.00f);
			imageFrameLeft.color = gold;
			imageFrameRight.color = gold;
			imageBackground.sprite = GlobalSpriteManager.instance.spriteCrateBackgroundGold;
			textCrateFree.text = "Tap to Open";
            crateUI.ShowOpen();

        } else {
			if (gameObject.activeInHierarchy) {
				animatorGlow.SetBool ("Glow", false);
			}

			imageFrameLeft.color = Color.white;
			imageFrameRight.color = Color.white;
			imageBackground.sprite = GlobalSpriteManager.instance.spriteCrateBackgroundBlue;
            string clockIcon = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Clock, false);
            textCrateFree.text = "ARRIVES IN\n" + clockIcon + theCrate.GetTimeLeftString();
            crateUI.ShowClosed();
        }
	}
}
