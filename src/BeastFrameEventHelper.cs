/*
 * Relays animation frame events from this object to the assigned beast, so an Animator on another
 * object can reach its handlers; beast must be assigned before any event fires.
 */
using UnityEngine;

public class BeastFrameEventHelper : MonoBehaviour 
{
	public Beast beast;

	public void FrameEventPowerEndOfTimeline()
	{
		beast.FrameEventPowerEndOfTimeline();
	}

	public void FrameEventCreateWeapon()
	{
		beast.FrameEventCreateWeapon();
	}

	public void FrameEventPower1()
	{
		beast.FrameEventPower1();
	}

	public void FrameEventPower2()
	{
		beast.FrameEventPower2();
	}

	public void FrameEventPowerAttackEndOfTimeline()
	{
		beast.FrameEventPowerAttackEndOfTimeLine();
	}
}
