/*
 * Adds a death burst to the base hit. When a non-tutorial enemy dies from the hit, a left or right
 * beam-death particle matching the beast's attack side plays where the enemy was struck.
 */
using UnityEngine;

public class BeastWeaponCarnax : BeastWeapon 
{
	protected override void InteractWithEnemy(Enemy enemy)
	{
		// Captured before the base hit, which applies knockback, so the particle uses the position
		// at the moment of impact.
		Vector2 localPosition = enemy.transform.localPosition;
		base.InteractWithEnemy(enemy);

		Beast beast = GameManager.instance.activeBeastClass;
		if (beast == null)
		{
			return;
		}

		if (!enemy.isTutorialEnemy && enemy.health <= 0.0f)
		{ 
			ParticleManager.ParticleType type = beast.isLeftAttack ? ParticleManager.ParticleType.CarnaxBeamDeathLeft : ParticleManager.ParticleType.CarnaxBeamDeathRight;
			ParticleManager.instance.CreateParticle(type, localPosition, enemy.transform.localRotation.eulerAngles.z, MapManager.MapLoader.High);
		}
	}
}
