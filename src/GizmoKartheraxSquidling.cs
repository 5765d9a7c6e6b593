/*
 * Squidling projectile that travels outward from the creature and returns to the pool when it
 * arrives, damaging enemies and enemy weapons it touches on the way. Init reads both damage and
 * destination, so it has to run after the object is placed.
 */
using UnityEngine;

public class GizmoKartheraxSquidling : Gizmo
{
	private const float Range = 8f;
	private const float Move_Speed = 12f;
	private const float Knockback = 0.5f;
	
	private Vector2 _moveTo;
	private float _damage;

	public GizmoKartheraxSquidling()
	{

	}

	public void Init()
	{
		_damage = GameManager.instance.activeBeastClass.GetTotalMutationValue(Mutation.BehaviorType.SquidlingDamage);

		var distance = gameObject.GetCurrentDistanceFromBeast();
		// The target is Range farther from the creature than the start point. For example, a
		// squidling spawned 3 units away aims for a point 11 units away.
		_moveTo = gameObject.GetPointAtDistanceFromBeast(distance + Range);
	}

	protected override void Update()
	{
		base.Update();

		if((Vector2)transform.localPosition != _moveTo)
			gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, Move_Speed);
		else
			ObjectPool.Recycle(gameObject);
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		enemy.TakeDamage(_damage, Knockback, 0f, true, true, true, true, false, null, null);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(_damage);
	}
}
