/*
 * Berserk weapon for the Bionic Bunny that deals 1.5 times weapon damage with a fixed 0.6
 * knockback. Its hits skip MakeContact, so they never set the hit flag, destroy the weapon or end
 * the attack early.
 */
using UnityEngine;

public class BeastWeaponBunnyBerserk : BeastWeapon 
{
	private float Damage_Multiplier = 1.5f;

	protected override void InteractWithEnemy(Enemy enemy)
	{
		if (enemy == null)
		{
			return;
		}

		Beast beast = GameManager.instance.activeBeastClass;
		if (beast == null)
		{
			return;
		}
		
		enemy.TakeDamage(weaponDamage * Damage_Multiplier, 0.6f, beast.critChance, true, false, true, true, false, beast.GetRandomHitClip(), beast.GetCritClip());
	}

	protected override void InteractWithEnemyWeapon(EnemyWeapon enemyWeapon)
	{
		// Enemy weapons take the boosted damage without a crit chance and without counting as
		// contact.
		enemyWeapon.GetHit(weaponDamage * Damage_Multiplier);
	}

	protected override void CompleteAttackIfNotCompleted()
	{
		if (!_attackComplete)
		{
			_attackComplete = true;
			GameManager.instance.activeBeastClass.CompleteAttack(didWeaponHit);
		}
	}
}
