/*
 * Turns the Carnax Jr power into a stock of beam charges. Activating it shows an aura gizmo for a
 * timed duration and grants charges. While any charge remains, attacks play the power attack
 * animation, whose second frame event fires a damaging beam toward the spawner the beast faces.
 * Each beam spends one charge. The power flag clears when charges reach zero or when the aura
 * timer ends, whichever comes first.
 */
using System.Collections;
using UnityEngine;

public class BeastCarnaxJr : Beast 
{
	public override BeastManager.BeastType beastType { get { return BeastManager.BeastType.CarnaxJr; } }

	private const int Power_Charges_Per_Use = 4;
	private const float Beam_Damage_Multiplier = 3.5f;

	[Header("Carnax")]
	public AudioClip beamClip;

	private int _powerCharges;

	protected override void OnEnable()
	{
		base.OnEnable();
		// Charges are cleared on every enable, so a re-enabled beast starts without leftover
		// beams.
		_powerCharges = 0;
	}

	protected override void BeastPower()
	{
		base.BeastPower();

		isPowerActive = true;

		GameObject box = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.CarnaxJrAura);
		MapManager.instance.ParentObjectToLoaderAtBeast(box, MapManager.MapLoader.Gizmo);

		// Example: 4 base charges plus a mutation total of 2 gives 6 beams; the mutation value is
		// truncated to an int first.
		_powerCharges = Power_Charges_Per_Use + (int)GetTotalMutationValue(Mutation.BehaviorType.CarnaxExtraBeams);
		// The mask shows the charges just granted.
		BattleControlsUIManager.instance.UpdateBeastPowerButtonMask(1.0f, _powerCharges);
		isPowerActive = true;
		StartCoroutine(DelayedDestroyPowerGizmo(box));
	}

	private IEnumerator DelayedDestroyPowerGizmo(GameObject gizmo)
	{
		float finalDuration = powerDuration + GetTotalMutationValue(Mutation.BehaviorType.CarnaxPowerDuration);
		yield return new WaitForSeconds(finalDuration);

		isPowerActive = false;
		ObjectPool.Recycle(gizmo);
	}

	public override void FrameEventPower2()
	{
		// With no charges left, this frame event does nothing.
		if (_powerCharges > 0)
		{
			CreateBeam();
		}
	}

	public override void FrameEventPowerAttackEndOfTimeLine()
	{
		// Loops back to the power idle pose while charges remain, otherwise returns to normal
		// idle.
		if (_powerCharges > 0)
		{
			TriggerAnimation(AnimationTrigger.PowerIdle);
		}
		else
		{
			TriggerAnimation(AnimationTrigger.Idle);
		}
	}

	protected override void StartAttack()
	{
		// Any remaining charge replaces the normal attack with the beam attack animation.
		if (_powerCharges > 0)
		{
			TriggerAnimation(AnimationTrigger.PowerAttack);
		}
		else
		{
			base.StartAttack();
		}
	}

	private void CreateBeam()
	{
		// The charge is spent before the beam spawns, so the beam that uses the last charge also
		// clears the power flag.
		ReducePowerCharges();

		GameObject box = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.CarnaxJrBeam);
		Vector2 currentSpawnPosition = MapManager.instance.GetSpawnLocalPosition(currentlyFacingSpawner);
		MapManager.instance.ParentObjectToLoader(box, MapManager.MapLoader.Highest, currentSpawnPosition, Quaternion.identity, true, false);
		box.PlaceAtDistanceFromBeast(0.4f); // default beam range
		box.FaceAwayFromBeast();
		GizmoCarnaxJrBeam gizmo = box.GetComponent<GizmoCarnaxJrBeam>();
		// Beam damage is 3.5 times the beast's damage, so 10 damage gives 35.
		gizmo.Init(damage * Beam_Damage_Multiplier);

		AudioManager.instance.PlaySound(beamClip);
	}

	private void ReducePowerCharges()
	{
		_powerCharges--;
		if (_powerCharges <= 0)
		{
			isPowerActive = false;
		}
	}

	public override void FrameEventPowerEndOfTimeline()
	{
		TriggerAnimation(AnimationTrigger.PowerIdle);
	}
}
