/*
 * Keeps its label in step with Alternate: true reads Highlights Off, false reads On.
 */
using UnityEngine;
using TMPro;

public class EpicButtonRecordHighlight : EpicButton
{
	public TextMeshProUGUI text;
	
	public override bool alternateState {
		get {
			return base.alternateState;
		}
		set {
			text.text = value? "Record Highlights Off": "Record Highlights On";
			base.alternateState = value;
		}
	}
}
