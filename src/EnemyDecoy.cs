/*
 * A flying enemy spawns a lightning weapon at the spawn position of a different spawner, facing
 * the beast. It then drifts slowly toward a point 9 units from the beast in its own lane. On
 * arriving it switches moveSpeed to the charge speed and walks straight at the beast until it is
 * in attack range. _isCharging and moveSpeed are reset on every spawn.
 */
using UnityEngine;

public class EnemyDecoy : Enemy
{
	const float Slow_Speed = 2.75f;
	const float Charge_Speed = 10f;

	const float Charge_Distance = 9f;

	Vector2 _moveTo;
	bool _isCharging;

	protected override void InitStats()
	{
		maxHealth = 300f;

		moveSpeed = Slow_Speed;
		scrapValue = 25;

		// The attack delay matches Knockback_Duration.
		attackDelay = Knockback_Duration;

		attackRate = 1;
		attackRange = 3.5f;
		startDepth = Depth.AirHigher;
		knockbackMultiplier = 0.75f;
	}

	public override void DoSpawnActions()
	{
		base.DoSpawnActions();

		GameObject lightning = CreateWeapon(WeaponManager.EnemyWeaponType.Decoy, weaponLoader);

		// The other spawner puts the lightning away from the decoy's own spawn position.
		MapManager.Spawner randomSpawner = MapManager.instance.GetRandomDifferentSpawner(spawner);
		lightning.transform.localPosition = MapManager.instance.GetSpawnLocalPosition(randomSpawner);
		lightning.FaceBeast();

		_moveTo = gameObject.GetPointAtDistanceFromBeast(Charge_Distance, laneOffset);
		_isCharging = false;
		moveSpeed = Slow_Speed;
	}

	protected override void Move()
	{
		if (IsInAttackRange())
		{
			ChangeLogicState(LogicState.WaitToAttack);
			TriggerAnimation(AnimationTrigger.Idle);
		}
		else if (!_isCharging)
		{
			gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, moveSpeed);
			// Only an exact arrival at the point 9 units out switches the decoy to charging.
			if ((Vector2)transform.localPosition == _moveTo)
			{
				_isCharging = true;
				moveSpeed = Charge_Speed;
			}
		}
		else
		{
			MoveTowardsBeast();
		}
	}
}
