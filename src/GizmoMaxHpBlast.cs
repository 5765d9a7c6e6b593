/*
 * Blast projectile that moves outward from the creature once Init sets its damage and destination,
 * and is pooled when it arrives. It damages touched enemies with light knockback and hits touched
 * enemy weapons for the same amount.
 */
using UnityEngine;

public class GizmoMaxHpBlast : Gizmo
{
	private const float Range = 5f;
	private const float Move_Speed = 15f;
	private const float Knockback = 0.5f;
	
	private Vector2 _moveTo;
	private float _damage;

	public GizmoMaxHpBlast()
	{

	}

	public void Init(float damage)
	{
		_damage = damage;

		var distance = gameObject.GetCurrentDistanceFromBeast();
		// The blast stops 5 units farther from the creature than where it started.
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
