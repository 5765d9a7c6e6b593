/*
 * Shockwave with fixed tuning: enemies entering it after enabling are stunned for a set duration
 * and take 1.5 times the active beast's damage, which touched enemy weapons also take.
 */
using UnityEngine;

public class GizmoFrogzardQuake : Gizmo
{
	public float shockwaveDamage
	{
		get
		{
			// Recomputed on each read from the beast's current damage; a beast with damage 10
			// yields 15.
			return _beastScript.damage * Beast_Damage_Multiplier;
		}
	}
	private Beast _beastScript = null;
	private Animator _animator = null;

	const float Beast_Damage_Multiplier = 1.5f;
    const float Stun_Duration = 1.5f;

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

        enemy.ApplyStun(Stun_Duration);
        enemy.TakeDamage(shockwaveDamage, 0, 0, true, true, true, true, false, AudioManager.instance.genericEnemyCritClip, AudioManager.instance.genericEnemyCritClip);
    }

    protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
    {
        enemyWeapon.GetHit(shockwaveDamage);
    }
}
