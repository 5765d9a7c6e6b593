/*
 * Gives the Bionic Bunny beast its power. Activating it shakes the map, spawns a steam blast gizmo
 * at the beast and starts a timed berserk window. A power frame event spawns the berserk weapon at
 * the weapon loader. The berserk and power flags clear together when the window ends, and miss
 * prevention stays on for a short buffer after them.
 */
using System.Collections;
using UnityEngine;

public class BeastBionicBunny : Beast 
{
	public override BeastManager.BeastType beastType { get { return BeastManager.BeastType.BionicBunny; } }
	public WeaponManager.BeastWeaponType berserkWeaponType;

	/// <summary>
	/// Seconds that miss prevention stays on after the berserk flags clear.
	/// </summary>
	public const float Power_Miss_Buffer = 0.2f;

	protected override void BeastPower()
	{
		base.BeastPower();
		
		MapManager.instance.Shake();

		GameObject steamBlast = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.SteamBlast);
		MapManager.instance.ParentObjectToLoaderAtBeast(steamBlast, MapManager.MapLoader.Gizmo);

		StartCoroutine(BeastPowerDurationRoutine());
	}

	public override void FrameEventPower1()
	{
		base.FrameEventPower1();
		GameObject beastWeaponObject = WeaponManager.instance.CreateBeastWeapon(berserkWeaponType);

		// Converts the weapon loader's world position into the weapon map loader's local space, so
		// the weapon is parented at the same on-screen spot.
		Vector3 localSpawnPosition = weaponLoader.transform.position.ConvertWorldPositionToLocal(MapManager.instance.loaderWeapon.transform);
		MapManager.instance.ParentObjectToLoader(beastWeaponObject, MapManager.MapLoader.Weapon, localSpawnPosition, transform.localRotation, true, false);
		
		Animator weaponAnimator = beastWeaponObject.GetComponent<Animator>();
		// Only weapon prefabs that carry an Animator get the fire trigger.
		if (weaponAnimator != null)
		{
			weaponAnimator.SetTrigger("Fire");
		}

		beastWeaponObject.GetComponent<BeastWeapon>().CustomSpawnLogic();
	}

	private IEnumerator BeastPowerDurationRoutine()
	{
		isBerserk = true;
		isMissPreventActive = true;
		isPowerActive = true;

		// Example: a powerDuration of 5 plus a mutation total of 2 gives 7 seconds of berserk.
		float finalPowerDuration = powerDuration + GetTotalMutationValue(Mutation.BehaviorType.BunnyPowerDuration);
		yield return new WaitForSeconds(finalPowerDuration);

		TriggerAnimation(AnimationTrigger.Idle);

		isBerserk = false;
		isPowerActive = false;

		yield return new WaitForSeconds(Power_Miss_Buffer);
		isMissPreventActive = false;
	}
}
