/*
 * A flying bomber runs a seven-step state machine, one step per Move call, keyed on
 * _currentBehaviorStep. It flies to a safe distance from the beast, grows while drifting inward,
 * and charges through the beast's position. On reaching that position it drops bombs in adjacent
 * lanes, then flies to the far side and shrinks back. Finally it leaves to an offscreen distance
 * and dies without a beast kill. The _moveTo and _currentBehaviorStepTime fields carry the target
 * point and step timer between steps.
 */
using UnityEngine;

public class EnemyBomber : Enemy
{
	const float Safe_Distance = 9.75f;
	const float Offscreen_Distance = 18f;
	const float Flyover_Scale = 1.2f;
	const float Scale_Change_Duration = 0.8f;

	const float Slow_Speed = 2f;
	const float Charge_Speed = 18f;

	const float Bomb_Distance = 2.5f;
	const float Bomb_Base_Duration = 0.75f;
	const float Bomb_Extra_Duration = 0.2f;

	/// <summary>
	/// This starts at 1 in InitStats. Each case advances it by one when that step's condition is
	/// met.
	/// </summary>
	int _currentBehaviorStep;
	Vector2 _moveTo;
	float _currentBehaviorStepTime;
	int _bombsToDrop;

	protected override void InitStats()
	{
		maxHealth = 1f;
		moveSpeed = 4f;

		scrapValue = 0;
		knockbackMultiplier = 0f;

		doesIgnoreOffset = true;
		startDepth = Depth.AirHigher;

		_statusImmunities = new System.Collections.Generic.List<StatusEffect>(){ StatusEffect.All };
		_currentBehaviorStep = 1;
	}

	protected override void Move()
	{
		DoBombDropBehavior();
	}

	void DoBombDropBehavior()
	{
		switch (_currentBehaviorStep)
		{
			case 1:
				_moveTo = gameObject.GetPointAtDistanceFromBeast(Safe_Distance, Vector2.zero);
				_currentBehaviorStep++;
				break;

			case 2:
				gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, moveSpeed);
				// Exact equality is the only exit from this step, so it relies on
				// MoveTowardsPosition landing exactly on _moveTo.
				if ((Vector2)transform.localPosition == _moveTo) // Finish Move.
				{
					_currentBehaviorStep++;
					_currentBehaviorStepTime = Scale_Change_Duration;
				}
				break;

			case 3:
				_currentBehaviorStepTime -= Time.deltaTime;
				// The scale grows linearly from 1 to Flyover_Scale as the timer runs down. At 0.8
				// s left it is 1.2 - 0.2 * 1 = 1.0; at 0.4 s it is 1.1; at 0 it is 1.2.
				float scale = Flyover_Scale - (Mathf.Abs(1f - Flyover_Scale) * (_currentBehaviorStepTime / Scale_Change_Duration));
				transform.localScale = new Vector3(scale, scale, 1f);
				gameObject.MoveTowardsPosition(MapManager.instance.beastLocalPosition, Vector2.zero, Slow_Speed);
				if (_currentBehaviorStepTime <= 0f) // Finish Zoom In.
				{
					// The final scale is set exactly, because the last frame's timer can go below
					// zero.
					transform.localScale = new Vector3(Flyover_Scale, Flyover_Scale, 1f);
					_currentBehaviorStep++;

					// The far-side point is chosen now, so step 5 has a target after the bombs
					// drop.
					_moveTo = gameObject.GetPointOnOtherSideOfBeast(Safe_Distance, Vector2.zero);
				}
				break;

			case 4:
				// Charging happens at 18 * 1.5 = 27 units per second.
				gameObject.MoveTowardsPosition(MapManager.instance.beastLocalPosition, Vector2.zero, Charge_Speed * 1.5f);
				if ((Vector2)transform.localPosition == (Vector2)MapManager.instance.beastLocalPosition)
				{
					_bombsToDrop = EpicRandom.Range(1, 2);
					MapManager.Spawner firstSpawner = MapManager.instance.GetRandomLaneSpawner();
					MapManager.Spawner currentSpawner = firstSpawner;
					GameObject currentBomb;

					// Each bomb waits longer as more bombs are dropped. One bomb gives 0.75 + 0.2
					// = 0.95 s; two give 1.15 s.
					float duration = Bomb_Base_Duration + (_bombsToDrop * Bomb_Extra_Duration);
					for (int a = 0; a < _bombsToDrop; a++)
					{
						currentBomb = SpawnEnemyAtCurrentPosition(EnemyManager.EnemyType.BomberWeapon);

						MapManager.instance.PlaceEnemyAtSpawner(currentBomb, currentSpawner, false);
						currentBomb.GetComponent<Enemy>().attackDelay = duration;
						// Placing the bomb at the spawner sets its lane first. It is then pulled
						// in to Bomb_Distance from the beast.
						currentBomb.PlaceAtDistanceFromBeast(Bomb_Distance, Vector2.zero);

						// Stepping to the next lane spawner puts each extra bomb in the lane
						// beside the previous one.
						currentSpawner = MapManager.instance.GetNextLaneSpawner(currentSpawner);
					}

					_currentBehaviorStep++;
				}
				break;

			case 5:
				gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, Charge_Speed * 1.5f);
				if ((Vector2)transform.localPosition == _moveTo)
				{
					_currentBehaviorStep++;

					_moveTo = gameObject.GetPointAtDistanceFromBeast(Offscreen_Distance, Vector2.zero);

					_currentBehaviorStepTime = Scale_Change_Duration;
				}
				break;

			case 6:
				_currentBehaviorStepTime -= Time.deltaTime;
				// This mirrors step 3 in reverse. The scale falls from 1.2 at 0.8 s left to 1.0 at
				// 0, and Vector3.one snaps it exactly.
				float newScale = 1f + (Mathf.Abs(1f - Flyover_Scale) * (_currentBehaviorStepTime / Scale_Change_Duration));
				transform.localScale = new Vector3(newScale, newScale, 1f);
				gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, Slow_Speed);
				if (_currentBehaviorStepTime <= 0f) // Finish Zoom Out.
				{
					transform.localScale = Vector3.one;
					_currentBehaviorStep++;
				}
				break;

			case 7:
				gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, moveSpeed);
				if ((Vector2)transform.localPosition == _moveTo)
				{
					// The bomber is removed here with killedByBeast false once it reaches the
					// offscreen point.
					Die(false);
				}
				break;
		}
	}
}
