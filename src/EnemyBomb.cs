/*
 * A stationary bomb enemy that sits low in its lane and waits to attack. When its weapon frame
 * event fires, it creates the weapon and then removes itself at once. Hits push it straight back
 * along its lane instead of stunning it. Its empty overrides mean no movement, no post-knockback
 * action and no action pause or resume.
 */
using UnityEngine;
using System.Collections;

public class EnemyBomb : Enemy
{
	protected override void InitStats()
	{
		scrapValue = 0;
		moveSpeed = 0f;
		// A very high health keeps the bomb from dying to hits, so it normally ends through
		// SelfDestruct instead.
		maxHealth = 9999f;
		attackDelay = 1f;
		attackRate = 0.5f;

		attackDamage = 1;

		knockbackMultiplier = 3f;

		startDepth = Depth.Low;

		knockbackStun = 0f;

		doesIgnoreOffset = true;

		_startingLogicState = LogicState.WaitToAttack;
		_startingAnimation = AnimationTrigger.Idle;

		_statusImmunities = new System.Collections.Generic.List<StatusEffect>(){ StatusEffect.All };
	}

	public override void FrameEventCreateWeapon()
	{
		base.FrameEventCreateWeapon();
		SelfDestruct();
	}

	protected override void Move()
	{}

	public override void TakeDamage(float damage, float knockback, float critChanceWholeNumber, bool canShake = true, bool canPause = true, bool showDamagePopup = true, bool canCreateHitParticle = true, bool onlyPlaySoundOnDeath = false, AudioClip hitClip = null, AudioClip critClip = null)
	{
		// A hit with zero knockback still gets a push of 2, so every hit moves the bomb.
		if (knockback == 0f)
		{
			knockback = 2f;
		}

		base.TakeDamage(damage, knockback, critChanceWholeNumber, canShake, canPause, showDamagePopup, canCreateHitParticle, onlyPlaySoundOnDeath, hitClip, critClip);
	}

	protected override IEnumerator CustomKnockbackMotionRoutine(float knockbackDistance)
	{
		// Zero or negative distances return at once, so no target point is computed.
		if (knockbackDistance <= 0f)
		{
			yield break;
		}

		// The distance is measured to the beast position shifted by this lane's offset. The new
		// target is that distance plus the knockback, so the bomb moves straight outward along its
		// own lane.
		float distanceFromBeast = Vector2.Distance(transform.localPosition, MapManager.instance.beastLocalPosition + (Vector3)laneOffset);

		Vector2 moveTo = gameObject.GetPointAtDistanceFromBeast(distanceFromBeast + knockbackDistance, laneOffset);
		// Dividing by Knockback_Duration makes the push take about that long whatever its length.
		// For example, 3 units at a 0.5 duration gives a speed of 6.
		float knockbackSpeed = knockbackDistance / Knockback_Duration;

		// The loop ends only when the position equals the target exactly.
		while ((Vector2)transform.localPosition != moveTo)
		{
			gameObject.MoveTowardsPosition(moveTo, Vector2.zero, knockbackSpeed);
			yield return null;
		}
	}

	protected override void CustomPostKnockbackAction()
	{}

	protected override void StopAllActions()
	{}

	protected override IEnumerator ResumeActionsRoutine()
	{
		yield break;
	}
}
