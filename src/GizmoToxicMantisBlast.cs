/*
 * Animated blast that damages enemies and enemy weapons it touches, scaled from the active beast's
 * stats. Each time it is enabled it re-reads the active beast from GameManager and sets the Fire
 * trigger.
 */
using UnityEngine;

public class GizmoToxicMantisBlast : Gizmo
{
    private const float Beast_Damage_Multiplier = 0.1f;
    private const float Beast_Knockback_Multiplier = 1.2f;



    private Beast _beastScript;
    private Animator _animator;
    /// <summary>
    /// Computed at hit time from the beast's current stats, at 10% of its damage: beast damage 50
    /// gives 5, and knockback is 1.2 times the beast's value.
    /// </summary>
    private float damage { get { return this._beastScript.damage * Beast_Damage_Multiplier; } }
    private float knockback { get { return this._beastScript.knockback * Beast_Knockback_Multiplier; } }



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
        if (this._beastScript == null)
        {
            return;
        }

        enemy.TakeDamage(this.damage, this.knockback, 0f, true, true, true, true, false, null, null);
    }

    protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
    {
        enemyWeapon.GetHit(this.damage);
    }
}
