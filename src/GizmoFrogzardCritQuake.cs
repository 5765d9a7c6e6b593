/*
 * Shockwave that, once enabled, binds to the active beast and plays its fire animation; entering
 * enemies are stunned and take a critical-style hit, and touched enemy weapons take the same
 * damage, with both amounts summed from the beast's mutation values.
 */
using UnityEngine;

public class GizmoFrogzardCritQuake : Gizmo
{
    private Beast _beastScript = null;
    private Animator _animator = null;

	public float shockwaveStun
	{
		get
		{
			return _beastScript.GetTotalMutationValue(Mutation.BehaviorType.CritQuakeStun);
		}
	}

	public float shockwaveDamage
    {
		get
		{
			return _beastScript.GetTotalMutationValue(Mutation.BehaviorType.CritQuakeDamage);
		}
	}

    protected override void Awake()
    {
        base.Awake();

        _animator = GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Reassigned on every enable, so a re-enabled gizmo uses whichever beast is active at that
        // moment.
        _beastScript = GameManager.instance.activeBeastClass;

        _animator.SetTrigger("Fire");
    }

    protected override void InteractWithEnemyOnEnter(Enemy enemy)
    {
        base.InteractWithEnemyOnEnter(enemy);

        // The base interaction above still runs when no beast is bound; only stun and damage are
        // skipped.
        if (_beastScript == null)
            return;

        enemy.ApplyStun(shockwaveStun);
        enemy.TakeDamage(shockwaveDamage, 0, 0, true, true, true, true, false, AudioManager.instance.genericEnemyCritClip, AudioManager.instance.genericEnemyCritClip);
    }

    protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
    {
        enemyWeapon.GetHit(shockwaveDamage);
    }
}
