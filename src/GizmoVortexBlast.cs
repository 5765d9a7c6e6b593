/*
 * Blast that deals three times the active beast's damage, with a fixed knockback of 100, to
 * enemies it touches, and the same damage to enemy weapons. It reads the active beast and sets
 * Fire on each enable, and both handlers skip when no beast is set.
 */
using UnityEngine;

public class GizmoVortexBlast : Gizmo
{
    private const float Knockback = 100f;
    private const float Beast_Damage_Multiplier = 3f;



    private Beast _beastScript;
    private Animator _animator;
    /// <summary>
    /// Public, and computed on each read: beast damage 40 gives 120.
    /// </summary>
    public float blastDamage { get { return this._beastScript.damage * Beast_Damage_Multiplier; } }



    protected override void Awake()
    {
        base.Awake();
        this._animator = this.GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this._beastScript = GameManager.instance.activeBeastClass;
        this._animator.SetTrigger("Fire");
    }

    protected override void InteractWithEnemyOnEnter(Enemy enemy)
    {
        base.InteractWithEnemyOnEnter(enemy);

        if (this._beastScript == null)
        {
            return;
        }

        enemy.TakeDamage(this.blastDamage, Knockback, 0f, true, true, true, true, false, 
            AudioManager.instance.genericEnemyCritClip, AudioManager.instance.genericEnemyCritClip);
    }

    protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
    {
        if (this._beastScript == null)
        {
            return;
        }

        enemyWeapon.GetHit(this.blastDamage);
    }
}
