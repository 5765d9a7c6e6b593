/*
 * Shield burst that fires its animation on enable. Touched enemies take fixed damage with strong
 * knockback, and enemy weapons take the same damage. The creature cached at enable serves only as
 * a gate: if none was active, enemies are not hit.
 */
using UnityEngine;

public class GizmoShieldBurst : Gizmo
{
	private const float Burst_Damage = 10f;
	private const float Burst_Knockback = 4f;

	private Beast _beastScript;
	private Animator _animator;

	public GizmoShieldBurst()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		_animator = GetComponent<Animator>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		_beastScript = GameManager.instance.activeBeastClass;

		_animator.SetTrigger("Fire");
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);

		if (_beastScript == null)
			return;

		enemy.TakeDamage(Burst_Damage, Burst_Knockback, 0f, true, true, true, true, false, 
			AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(Burst_Damage);
	}
}
