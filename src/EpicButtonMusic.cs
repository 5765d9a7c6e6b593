using UnityEngine;
using TMPro;

public class EpicButtonMusic : EpicButton
{
	public TextMeshProUGUI text;

	// need to handle updating the text when the animator also changes the state
	public override bool alternateState {
		get {
			return base.alternateState;
		}
		set {
			// True shows "Music Off" and false shows "Music On".
			text.text = value? "Music Off": "Music On";
			base.alternateState = value;
		}
	}
}
