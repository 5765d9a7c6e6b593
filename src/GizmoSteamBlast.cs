/*
 * Steam blast fired on enable. Touched enemies take a tenth of the cached creature's damage with
 * 1.2 times its knockback and no hit sound clips, and touched enemy weapons take the same damage.
 * Enemies are skipped if no creature was active.
 */
using UnityEngine;

public class GizmoSteamBlast : Gizmo
{
	private const float Beast_Damage_Multiplier = 0.1f;
	private const float Beast_Knockback_Multiplier = 1.2f;

	private Beast _beastScript;
	private Animator _animator;

	public GizmoSteamBlast()
	{

	}

	public float steamBlastDamage
	{
		// For example, a creature damage of 50 gives 5.
		get { return _beastScript.damage * Beast_Damage_Multiplier; }
	}

	public float steamBlastKnockback
	{
		get { return _beastScript.knockback * Beast_Knockback_Multiplier; }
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
		if (_beastScript == null)
			return;

		enemy.TakeDamage(steamBlastDamage, steamBlastKnockback, 0f, true, true, true, true, false, null, null);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(steamBlastDamage);
	}
	
}
