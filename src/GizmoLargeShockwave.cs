/*
 * Large shockwave: on each enable it caches the active creature and plays its firing animation. It
 * then damages and knocks back touched enemies and hits touched enemy weapons, with values scaled
 * from that creature.
 */
using UnityEngine;

public class GizmoLargeShockwave : Gizmo
{
	private const float Beast_Knockback_Multiplier = 1.75f;

	private Beast _beastScript;
	private Animator _animator;

	public GizmoLargeShockwave()
	{

	}

	public float shockwaveDamage
	{
		get
		{
			// Creature damage times the mutation's multiplier total; for example, 20 damage with a
			// total of 3 gives 60.
			return _beastScript.damage * _beastScript.GetTotalMutationValue(
				Mutation.BehaviorType.LargeShockwaveDamageMult);
		}
	}

	public float shockwaveKnockback
	{
		// Knockback is 1.75 times the creature's, so a knockback of 2 becomes 3.5.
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
		base.InteractWithEnemyOnEnter(enemy);

		if (_beastScript == null)
			return;

		enemy.TakeDamage(shockwaveDamage, shockwaveKnockback, 0f, true, true, true, true, false, 
			AudioManager.instance.genericEnemyCritClip, AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(shockwaveDamage);
	}

}
