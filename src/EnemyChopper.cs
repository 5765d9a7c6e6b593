/*
 * A flying enemy flies to an orbit radius around the beast and circles it. It counts lane
 * crossings until a random number of crossings is reached, then walks straight at the beast. It
 * cannot be knocked back and is immune to Suck until the orbit ends. A hit during the orbit only
 * stuns it for the knockback duration. Dying before the orbit ends invokes the static onEarlyDeath
 * delegate.
 */
using UnityEngine;
using System.Collections;

public class EnemyChopper : Enemy
{
	public delegate void EarlyDeathEvent();
	/// <summary>
	/// This delegate is static, so every subscriber hears the early death of any chopper.
	/// </summary>
	public static EarlyDeathEvent onEarlyDeath;

	float orbitingRadius = 7f;
	float _realKnockbackMultiplier = 1.3f;

	bool _hasStartedOrbit;
	bool _hasFinishedOrbit;
	bool _isCounterClockwise = true;

	int _laneIntersectCount;

	Vector2 _moveTo;

	protected override void InitStats()
	{
		maxHealth = 200f;
		moveSpeed = 7f;
		scrapValue = 15;

		knockbackMultiplier = 0f;
		attackDelay = 0.1f;

		doesIgnoreOffset = true;
		startDepth = Depth.AirHigh;

		_statusImmunities = new System.Collections.Generic.List<StatusEffect>(){ StatusEffect.Suck };
	}

	public override void DoSpawnActions()
	{
		base.DoSpawnActions();
		_hasStartedOrbit = false;
		_hasFinishedOrbit = false;
		// The crossing count, orbit target, direction and zero knockback are reset on each spawn.
		// Only the immunity removal at orbit end is not undone here.
		_laneIntersectCount = EpicRandom.Range(1, 3);
		_moveTo = gameObject.GetPointAtDistanceFromBeast(orbitingRadius, laneOffset);
		knockbackMultiplier = 0f;
		_isCounterClockwise = EpicRandom.Range(1, 2) == 1;
	}

	protected override void Move()
	{
		if (IsInAttackRange())
		{
			ChangeLogicState(LogicState.WaitToAttack);
			return;
		}

		if (!_hasStartedOrbit)
		{
			gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, moveSpeed);
			if ((Vector2)transform.localPosition == _moveTo)
			{
				_hasStartedOrbit = true;
			}

			return;
		}

		if (!_hasFinishedOrbit)
		{
			bool didIntersect;
			// The orbit runs at 1.5 times moveSpeed, which is 10.5 with the stats in InitStats.
			gameObject.RotateAroundBeast(moveSpeed * 1.5f, _isCounterClockwise, orbitingRadius, true, false, out didIntersect);
			if (didIntersect)
			{
				_laneIntersectCount--;
				if (_laneIntersectCount <= 0)
				{
					// Knockback is turned on only after the orbit, and Suck immunity is removed
					// from the shared list at the same point.
					knockbackMultiplier = _realKnockbackMultiplier;
					_hasFinishedOrbit = true;
					_statusImmunities.Remove(StatusEffect.Suck);
				}
			}

			return;
		}

		MoveTowardsBeast();
	}

	protected override IEnumerator CustomKnockbackMotionRoutine(float knockbackDistance)
	{
		// A zero multiplier means the orbit is still running. Such a hit plays a stationary hurt
		// stun instead of a push.
		if (knockbackMultiplier > 0f)
		{
			// Nested, so stopping this motion for a new hit stops the base motion too.
			yield return base.CustomKnockbackMotionRoutine(knockbackDistance);
		}
		else
		{
			ChangeLogicState(LogicState.Idle);
			TriggerAnimation(AnimationTrigger.Hurt);
			yield return new WaitForSeconds(Knockback_Duration);

			// The base post-knockback action is called directly after the stun wait ends.
			base.CustomPostKnockbackAction();
		}
	}

	protected override void Die(bool killedByBeast = true)
	{
		if (!_hasFinishedOrbit && onEarlyDeath != null)
		{
			onEarlyDeath();
		}

		base.Die(killedByBeast);
	}
}
