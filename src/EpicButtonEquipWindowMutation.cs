/*
 * Button subclass that adds no behaviour beyond EpicButton's own.
 */
using UnityEngine;

public class EpicButtonEquipWindowMutation : EpicButton
{
	protected override void Awake()
	{
		base.Awake();
	}
}
