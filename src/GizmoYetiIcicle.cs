/*
 * Icicle that flies outward from the beast and recycles itself on reaching its target. Init must
 * run before Update. It takes damage from the beast's FreezeIcicleDamage mutation total and sets
 * the target 5 units farther out than the icicle's current distance.
 */
using UnityEngine;

public class GizmoYetiIcicle : Gizmo
{
    private const float Range = 5f;
    private const float Move_Speed = 15f;
    private const float Knockback = 0.5f;

    private Vector2 _moveTo;
    private float _damage;



    public void Init()
    {
        this._damage = GameManager.instance.activeBeastClass.GetTotalMutationValue(Mutation.BehaviorType.FreezeIcicleDamage);

        float distanceFromBeast = this.gameObject.GetCurrentDistanceFromBeast();
        // For example, an icicle 2 units out gets a target point 7 units from the beast.
        this._moveTo = this.gameObject.GetPointAtDistanceFromBeast(distanceFromBeast + Range);
    }

    protected override void Update()
    {
        base.Update();

        if ((Vector2)this.transform.localPosition != this._moveTo)
        {
            this.gameObject.MoveTowardsPosition(this._moveTo, Vector2.zero, Move_Speed);
        }
        else
        {
            ObjectPool.Recycle(this.gameObject);
        }
    }

    protected override void InteractWithEnemyOnEnter(Enemy enemy)
    {
        enemy.TakeDamage(this._damage, Knockback, 0f, true, true, true, true, false, null, null);
    }

    protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
    {
        enemyWeapon.GetHit(this._damage);
    }
}
