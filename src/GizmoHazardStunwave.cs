/*
 * Stun wave hazard: each enable caches the active creature and fires the animation. Touched
 * enemies are put in stasis and damaged, and touched enemy weapons are hit, all from that cached
 * creature's stats.
 */
using UnityEngine;

public class GizmoHazardStunwave : Gizmo
{
	private Beast _beastScript;
	private Animator _animator;

	public GizmoHazardStunwave()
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

		// Neither stasis nor damage is applied if no creature was active when this was enabled.
		if (_beastScript == null)
			return;

		enemy.ApplyStasis(_beastScript.GetTotalMutationValue(Mutation.BehaviorType.HazardStunWaveDuration));
		enemy.TakeDamage(_beastScript.damage, 0f, 0f, true, true, true, true, false, 
			AudioManager.instance.genericEnemyCritClip, AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		if (_beastScript == null)
			return;

		enemyWeapon.GetHit(_beastScript.damage);
	}
}
