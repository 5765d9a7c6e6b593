/*
 * A ground enemy appears at a fixed distance from the beast. It starts large with its collider off
 * and shrinks to its normal scale over a drop-in coroutine. After landing it re-enables the
 * collider, moves to a new depth, and pauses briefly. It then starts moving only if no knockback
 * routine is running.
 */
using UnityEngine;
using System.Collections;

public class EnemyDropIn : Enemy
{
	const float Drop_In_Duration = 0.75f;
	const float Start_Scale = 2.25f;
	const float Z_After_Landing = -0.1f;
	const float Duration_WaitAfterLanding_Seconds = 0.25f;
	const float Drop_In_Distance = 6.75f;

	protected override void InitStats()
	{
		maxHealth = 450f;
		moveSpeed = 6.4f;
		scrapValue = 15;
		startDepth = Depth.AirHigh;
		attackDelay = 0.1f;

		_startingAnimation = AnimationTrigger.CustomState;
		_startingLogicState = LogicState.Idle;
	}

	public override void DoSpawnActions()
	{
		base.DoSpawnActions();

		gameObject.PlaceAtDistanceFromBeast(Drop_In_Distance, laneOffset);
		// The collider stays off during the drop, so the enemy cannot be hit mid-air.
		gameObject.GetComponent<Collider2D>().enabled = false;
		transform.localScale = new Vector3(Start_Scale, Start_Scale, 1f);
		StartCoroutine(DropInRoutine());
	}

	IEnumerator DropInRoutine()
	{
		float elapsedTime = 0f;
		// The scale shrinks linearly from Start_Scale to the base scale. With a scale of 1, the
		// change is 1.25; halfway through it is 1 + 1.25 * 0.5 = 1.625.
		float scaleChange = Start_Scale - scale;
		while (elapsedTime < Drop_In_Duration)
		{
			elapsedTime += Time.deltaTime;
			float percentLeft = 1f - (elapsedTime / Drop_In_Duration);
			float newScale = scale + (scaleChange * percentLeft);

			transform.localScale = new Vector3(newScale, newScale, 1f);

			yield return null;
		}

		// The exact final scale is set because the last frame can overshoot the duration.
		transform.localScale = new Vector3(scale, scale, 1f);
		ChangeLogicState(LogicState.Idle);
		TriggerAnimation(AnimationTrigger.Idle);
		gameObject.GetComponent<Collider2D>().enabled = true;
		UpdateZ(Z_After_Landing);
		yield return new WaitForSeconds(Duration_WaitAfterLanding_Seconds);
		// A knockback that started after landing is left to resume movement itself, so it is not
		// overridden here.
		if (_knockbackRoutineReference == null)
		{
			StartMoving();
		}
	}
}
