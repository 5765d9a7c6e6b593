using UnityEngine;
using TMPro;

public class EpicButtonNotifications : EpicButton
{
	public TextMeshProUGUI text;
	
	// need to handle updating the text when the animator also changes the state
	public override bool alternateState {
		get {
			return base.alternateState;
		}
		set {
			// True shows "Crate Notifications Off" and false shows "Crate Notifications On".
			text.text = value? "Crate Notifications Off": "Crate Notifications On";
			base.alternateState = value;
		}
	}
}
