using UnityEngine;

/// <summary>
/// Missile that keeps the heading it was fired with instead of homing, so sideways jitter at launch
/// keeps salvos off a single track. Reaching the beast's closest point counts as contact.
/// </summary>
public class EnemyWeaponStraightMissile : EnemyWeapon
{
	public delegate void MissileEvent();
	/// <summary>
	/// Raised when a reflected missile strikes the final boss.
	/// </summary>
	public static MissileEvent onHitBoss;

	private Vector2 _heading;

	/// <summary>
	/// The heading is fixed from the launch point toward the beast in this lane. Offsets applied to
	/// the position after launch move the track but not its direction.
	/// </summary>
	public override void CustomSpawnLogic()
	{
		base.CustomSpawnLogic();
		Vector2 target = (Vector2)MapManager.instance.beastLocalPosition + laneOffset;
		_heading = (target - (Vector2)transform.localPosition).normalized;
		if (_heading == Vector2.zero)
		{
			_heading = -((Vector2)transform.localPosition).normalized;
		}
	}

	protected override void MoveTowardsBeast()
	{
		if (moveSpeed <= 0f)
		{
			return;
		}

		Vector2 newPosition = (Vector2)transform.localPosition + _heading * moveSpeed * Time.deltaTime;
		transform.localPosition = new Vector3(newPosition.x, newPosition.y, transform.localPosition.z);

		// Once the beast is no longer ahead, the missile is level with it.
		Vector2 toBeast = (Vector2)MapManager.instance.beastLocalPosition - newPosition;
		if (Vector2.Dot(toBeast, _heading) <= 0f)
		{
			HitBeast();
		}
	}

	protected override void CustomReflectedHitLogic(Enemy enemy)
	{
		base.CustomReflectedHitLogic(enemy);
		if (enemy.enemyType == EnemyManager.EnemyType.FinalBoss && onHitBoss != null)
		{
			onHitBoss();
		}
	}
}
