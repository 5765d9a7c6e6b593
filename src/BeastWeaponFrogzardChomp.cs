/*
 * Chomp weapon that hits enemies and enemy weapons for five times weaponDamage, using the active
 * beast's hit and crit clips, and reports attack completion to the active beast only once.
 */
using UnityEngine;

public class BeastWeaponFrogzardChomp : BeastWeapon {

	private const float Damage_Multiplier = 5.0f;
	
	protected override void InteractWithEnemy(Enemy enemy) {
		if(enemy == null) {
			return;
		}

		Beast beast = GameManager.instance.activeBeastClass;
		
		if(beast == null) {
			return;
		}
		
		// For example, a weaponDamage of 10 deals 50.
		enemy.TakeDamage(weaponDamage * Damage_Multiplier, 2.0f, 0.0f, true, false, true, true, false,
			beast.GetRandomHitClip(), beast.GetCritClip());
	}

	protected override void InteractWithEnemyWeapon(EnemyWeapon enemyWeapon) {
		enemyWeapon.GetHit(weaponDamage * Damage_Multiplier);
	}

	protected override void CompleteAttackIfNotCompleted () {
		if(!_attackComplete) {
			_attackComplete = true;

			GameManager.instance.activeBeastClass.CompleteAttack(true);
		}
	}
}
