/*
 * Spinning ice that deals 10 damage on contact and freezes surviving enemies for 7.5 seconds. It
 * turns 180 degrees per second about z and restarts from 0 on each enable. An enemy that stays in
 * contact without being frozen gets a freeze attempt 0.75 seconds later, and that attempt is
 * rechecked because the enemy may have died or been frozen in the meantime.
 */
using System.Collections;
using UnityEngine;

public class GizmoYetiIce : Gizmo
{
    private const float Initial_Damage = 10f;
    private const float Enemy_Freeze_Duration = 7.5f;
    private const float Rotation_Degrees_Per_Second = 180f;



    private float _zRotation;



    protected override void OnEnable()
    {
        base.OnEnable();
        this._zRotation = 0f;
    }

    protected override void Update()
    {
        base.Update();

        // The angle grows without bound, which is harmless because Quaternion.Euler treats 540 the
        // same as 180.
        this._zRotation += Rotation_Degrees_Per_Second * Time.deltaTime;
        Vector3 localRotation = new Vector3(0f, 0f, this._zRotation);
        Quaternion toRotation = Quaternion.Euler(localRotation);
        this.gameObject.transform.localRotation = toRotation;
    }

    protected override void InteractWithEnemyOnEnter(Enemy enemy)
    {
        base.InteractWithEnemyOnEnter(enemy);

        enemy.TakeDamage(Initial_Damage, 0f, 0f, true, true, true, false, false, null, null);

        if (enemy.health > 0f)
        {
            enemy.ApplyFreeze(Enemy_Freeze_Duration);
        }
    }

    protected override void InteractWithEnemyOnStay(Enemy enemy)
    {
        base.InteractWithEnemyOnStay(enemy);

        if (enemy.health > 0f && !enemy.HasStatusEffect(Enemy.StatusEffect.Freeze))
        {
            // Each stay callback can start another routine, so several may be pending; the recheck
            // means only the first of them freezes.
            this.StartCoroutine(this.DelayedFreezeRoutine(enemy));
        }
    }

    private IEnumerator DelayedFreezeRoutine(Enemy enemy)
    {
        yield return new WaitForSeconds(0.75f);

        if (enemy.health > 0f && !enemy.HasStatusEffect(Enemy.StatusEffect.Freeze))
        {
            enemy.ApplyFreeze(Enemy_Freeze_Duration);
        }
    }

    protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
    {
        enemyWeapon.GetHit(Initial_Damage);
    }
}
