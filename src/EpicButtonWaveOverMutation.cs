/*
 * Mutation choice button in the WaveOverMutationOption group; each toggle also shows or hides the
 * selection image on its MutationIconUI_WaveOver component.
 */
using UnityEngine;

public class EpicButtonWaveOverMutation : EpicButton
{
	public GameObject imageSelected;
	
	protected override void Awake()
	{
		base.Awake();
		
		SetGroup(EpicButton.BtnGroups.WaveOverMutationOption);
	}
	
	protected override void SetToggle(bool toggled)
	{
		base.SetToggle(toggled);
		
		gameObject.GetComponent<MutationIconUI_WaveOver>().imageSelected.SetActive(toggled);
	}
}
