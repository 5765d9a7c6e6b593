/*
 * A stationary weapon that the bomber drops in a lane. Like the bomb, it waits to attack, then
 * creates its weapon and removes itself. It has one health, gives scrap, and can be pushed
 * straight outward along its lane. Burning and poison are whitelisted alongside the all-effect
 * immunity.
 */
using UnityEngine;
using System.Collections;

public class EnemyBomberWeapon : Enemy
{
	protected override void InitStats()
	{
		scrapValue = 10;
		moveSpeed = 0f;
		maxHealth = 1f;
		// EnemyBomber overwrites this delay after spawning, using a value that grows with the
		// number of bombs dropped.
		attackDelay = 1f;
		attackRate = 0.5f;

		attackDamage = 1;

		knockbackMultiplier = 0f;

		startDepth = Depth.Low;

		knockbackStun = 0f;

		doesIgnoreOffset = true;

		_startingLogicState = LogicState.WaitToAttack;
		_startingAnimation = AnimationTrigger.Idle;

		_statusImmunities = new System.Collections.Generic.List<StatusEffect>(){ StatusEffect.All };
		_statusWhiteList = new System.Collections.Generic.List<StatusEffect>(){ StatusEffect.Burning, StatusEffect.Poison };
	}

	public override void FrameEventCreateWeapon()
	{
		base.FrameEventCreateWeapon();
		SelfDestruct();
	}

	protected override void Move()
	{}

	protected override IEnumerator CustomKnockbackMotionRoutine(float knockbackDistance)
	{
		if (knockbackDistance <= 0f)
		{
			yield break;
		}

		float distanceFromBeast = Vector2.Distance(transform.localPosition, MapManager.instance.beastLocalPosition + (Vector3)laneOffset);

		Vector2 moveTo = gameObject.GetPointAtDistanceFromBeast(distanceFromBeast + knockbackDistance, laneOffset);
		// Dividing by Knockback_Duration makes any push last about that long. The loop ends only
		// on an exact match with the target.
		float knockbackSpeed = knockbackDistance / Knockback_Duration;

		while ((Vector2)transform.localPosition != moveTo)
		{
			gameObject.MoveTowardsPosition(moveTo, Vector2.zero, knockbackSpeed);
			yield return null;
		}
	}

	protected override void CustomPostKnockbackAction()
	{}
}
