/*
 * A ground enemy lands like EnemyDropIn, but from 9 units out and a start scale of 2. After
 * landing, each Move call fires two attacks 1.5 s apart. It then walks toward the beast until it
 * is in attack range. _currentWaitTime, _isWalking and _numAttacks are reset on each spawn and
 * carry this sequence between frames.
 */
using UnityEngine;
using System.Collections;

public class EnemyDropInProjectile : Enemy
{
	const float Drop_In_Duration = 0.75f;
	const float Drop_In_Distance = 9f;
	const float Start_Scale = 2f;
	const float Z_After_Landing = -0.1f;
	const float Landing_Wait_Duration = 0.25f;
	const float Attack_Delay = 1.5f;

	const int Number_Of_Attacks = 2;

	float _currentWaitTime;
	bool _isWalking;

	int _numAttacks;


	protected override void InitStats()
	{
		maxHealth = 300f;
		moveSpeed = 6.4f;
		attackRange = 4f;
		scrapValue = 30;
		startDepth = Depth.AirHigh;
	}

	public override void DoSpawnActions()
	{
		base.DoSpawnActions();

		// A zero wait makes the first attack fire on the first Move call after landing.
		_currentWaitTime = 0f;
		_isWalking = false;
		_numAttacks = 0;

		gameObject.PlaceAtDistanceFromBeast(Drop_In_Distance, laneOffset);
		gameObject.GetComponent<Collider2D>().enabled = false;
		ChangeLogicState(LogicState.Idle);
		TriggerAnimation(AnimationTrigger.CustomState);
		transform.localScale = new Vector3(Start_Scale, Start_Scale, 1f);
		StartCoroutine(DropInRoutine());
	}

	IEnumerator DropInRoutine()
	{
		float elapsedTime = 0f;
		// With a base scale of 1, the change is 1. At 0.375 s the scale is 1 + 1 * 0.5 = 1.5.
		float scaleChange = Start_Scale - scale;
		while (elapsedTime < Drop_In_Duration)
		{
			elapsedTime += Time.deltaTime;
			float percentLeft = 1f - (elapsedTime / Drop_In_Duration);
			float newScale = scale + (scaleChange * percentLeft);

			transform.localScale = new Vector3(newScale, newScale, 1f);

			yield return null;
		}

		transform.localScale = new Vector3(scale, scale, 1f);
		ChangeLogicState(LogicState.Idle);
		TriggerAnimation(AnimationTrigger.Idle);
		gameObject.GetComponent<Collider2D>().enabled = true;
		UpdateZ(Z_After_Landing);
		yield return new WaitForSeconds(Landing_Wait_Duration);
		// Movement starts only if no knockback is in progress; otherwise the knockback routine is
		// left to handle it.
		if (_knockbackRoutineReference == null)
		{
			StartMoving();
		}
	}

	protected override void Move()
	{
		// Being in range takes precedence and stops the attack or walk sequence for this frame.
		if (IsInAttackRange())
		{
			ChangeLogicState(LogicState.WaitToAttack);
			TriggerAnimation(AnimationTrigger.Idle);
		}
		else
		{
			if (!_isWalking)
			{
				_currentWaitTime -= Time.deltaTime;
				if (_currentWaitTime <= 0f)
				{
					// For example, attack 1 fires at once and attack 2 fires 1.5 s later. After
					// another 1.5 s the count is 2, so the enemy starts walking.
					if (_numAttacks < Number_Of_Attacks)
					{
						TriggerAnimation(AnimationTrigger.Attack);
						_numAttacks++;
						_currentWaitTime = Attack_Delay;
					}
					else
					{
						_isWalking = true;
						TriggerAnimation(AnimationTrigger.Move);
					}
				}
			}
			else
			{
				MoveTowardsBeast();
			}
		}
	}
}
