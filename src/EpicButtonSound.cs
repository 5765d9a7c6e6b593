using UnityEngine;
using TMPro;

public class EpicButtonSound : EpicButton
{
	public TextMeshProUGUI text;
	
	// need to handle updating the text when the animator also changes the state
	public override bool alternateState {
		get {
			return base.alternateState;
		}
		set {
			// True shows "Sound Off" and false shows "Sound On".
			text.text = value? "Sound Off": "Sound On";
			base.alternateState = value;
		}
	}
}
