using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fire patch around the beast during the Salamancer's power. Every enemy inside is set burning,
/// and the burn is renewed each tick for as long as the enemy stays in the patch.
/// </summary>
public class GizmoFireAura : Gizmo
{
	private float _damage;
	private float _tickSeconds;
	private Dictionary<Enemy, float> _nextBurnTimes;

	/// <summary>
	/// Call after placing the patch. Each burn deals damage spread over tickSeconds, e.g. 30 over
	/// 0.66 s.
	/// </summary>
	public void Init(float damage, float tickSeconds)
	{
		_damage = damage;
		_tickSeconds = tickSeconds;
	}

	protected override void Awake()
	{
		base.Awake();
		_nextBurnTimes = new Dictionary<Enemy, float>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Pooled patches start over: nobody is burning from this patch yet.
		_nextBurnTimes.Clear();
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);
		Burn(enemy);
	}

	protected override void InteractWithEnemyOnStay(Enemy enemy)
	{
		base.InteractWithEnemyOnStay(enemy);

		float nextBurnTime;
		if (!_nextBurnTimes.TryGetValue(enemy, out nextBurnTime) || Time.time >= nextBurnTime)
		{
			Burn(enemy);
		}
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		base.InteractWithEnemyWeaponOnEnter(enemyWeapon);
		enemyWeapon.GetHit(_damage);
	}

	private void Burn(Enemy enemy)
	{
		// Init has not run yet on the frame the patch is spawned.
		if (_tickSeconds <= 0f)
		{
			return;
		}
		enemy.ApplyBurning(_damage, _tickSeconds);
		_nextBurnTimes[enemy] = Time.time + _tickSeconds;
	}
}
