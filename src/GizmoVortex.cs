/*
 * Animated vortex that sets Fire on every enable and, after the base Gizmo contact handling,
 * applies a suck effect to each enemy that enters.
 */
using UnityEngine;

public class GizmoVortex : Gizmo
{
    private Animator _animator;



    protected override void Awake()
    {
        base.Awake();
        this._animator = this.GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this._animator.SetTrigger("Fire");
    }

    protected override void InteractWithEnemyOnEnter(Enemy enemy)
    {
        base.InteractWithEnemyOnEnter(enemy);

        enemy.ApplySuck();
    }
}
