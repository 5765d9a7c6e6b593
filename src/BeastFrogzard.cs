/*
 * Gives the Frogzard beast a one-charge power: activating it spawns a quake gizmo parented at the
 * beast and arms a chomp charge. While a charge remains, attacks play the power attack animation,
 * whose frame event fires the chomp weapon with a map shake, a brief pause and a pitch-varied
 * sound, then spends the charge and clears isPowerActive. Charges reset to zero on enable.
 */
using UnityEngine;

public class BeastFrogzard : Beast {

	private const int Power_Charges_Per_Use = 1;

	[Header("Frogzard")]
	public AudioClip chompClip;

	private int _powerCharges;

	protected override void OnEnable() {
		base.OnEnable();

		_powerCharges = 0;
	}

	public override BeastManager.BeastType beastType {
		get { return BeastManager.BeastType.Frogzard; }
	}
	
	#region beast power
	// ----------------------------------
	protected override void BeastPower() {
		base.BeastPower ();

		isPowerActive = true;
		_powerCharges = Power_Charges_Per_Use;

		CreateQuake ();
	}

	public override void FrameEventPower2() {
		// The charge check limits the chomp to one per power use.
		if(_powerCharges > 0) {
			CreateChomp();

			ReducePowerCharges();

			AudioManager.instance.PlaySound(chompClip, 0.8f, 1.0f, 
				0.8f, 1.2f);
		}
	}

	public override void FrameEventPowerAttackEndOfTimeLine() {
		if(_powerCharges > 0) {
			TriggerAnimation(AnimationTrigger.PowerIdle);
		}
		else {
			TriggerAnimation(AnimationTrigger.Idle);
		}
	}

	protected override void StartAttack() {
		if(_powerCharges > 0) {
			TriggerAnimation(AnimationTrigger.PowerAttack);
		}
		else {
			base.StartAttack();
		}
	}

	// --- spawning

	private void CreateChomp() {
		FireWeapon(WeaponManager.BeastWeaponType.FrogzardChomp);

		MapManager.instance.Shake(1.0f, 0.5f, 0.0f);
		GameManager.instance.PauseGameForSeconds(0.05f);
	}

	private void CreateQuake() {
		GameObject quake = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.FrogzardQuake);
		MapManager.instance.ParentObjectToLoaderAtBeast(quake, MapManager.MapLoader.Gizmo);
	}

	// --- end spawning

	private void ReducePowerCharges() {
		_powerCharges--;

		// With one charge per use, the first chomp drops the count to zero and ends the power.
		if(_powerCharges <= 0) {
			isPowerActive = false;
		}
	}

	public override void FrameEventPowerEndOfTimeline() {
		TriggerAnimation(AnimationTrigger.PowerIdle);
	}
	// ----------------------------------
	#endregion
}
