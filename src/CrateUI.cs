/*
 * Shows a crate as open or closed by hiding or showing its lid.
 */
using UnityEngine;

public class CrateUI : MonoBehaviour {
    public GameObject imageBase;
    public GameObject imageLid;

    public void ShowOpen() {
        imageLid.SetActive(false);
    }

    public void ShowClosed() {
        imageLid.SetActive(true);
    }
}
