/*
 * Scuttlebug that walks to a point chosen by the caller and returns to the pool when it arrives,
 * damaging touched enemies with knockback and hitting touched enemy weapons along the way. Init
 * supplies both damage and destination, so it has to run before Update starts moving the bug.
 */
using UnityEngine;

public class GizmoScuttlebug : Gizmo
{
	private const float Move_Speed = 7.5f;
	private const float Knockback = 2f;

	private float _damage;
	private Vector2 _moveTo;

	public GizmoScuttlebug()
	{

	}

	public void Init(float damage, Vector2 moveTo)
	{
		_damage = damage;
		_moveTo = moveTo;
	}

	protected override void Update()
	{
		base.Update();

		gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, Move_Speed);

		if((Vector2)transform.localPosition == _moveTo)
			ObjectPool.Recycle(gameObject);
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);

		enemy.TakeDamage(_damage, Knockback, 0f, true, false, true, true, false, 
			AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(_damage);
	}
}
