/*
 * Spawned mantis that waits for the beast's power event, plays its attack animation, then moves to
 * a target point and recycles itself to the object pool. Init must set the destination before the
 * event fires, or it moves to the zero vector. It subscribes on enable and unsubscribes on
 * disable, so pooled, inactive copies ignore the event. On contact it deals three times the active
 * beast's damage with a fixed knockback of 2.5.
 */
using System.Collections;
using UnityEngine;

public class GizmoToxicMantisSpawn : Gizmo
{
    private const float Move_Speed = 10f;
    private const float Damage_Multiplier = 3f;
    private const float Knockback = 2.5f;
    private const float Hatch_Duration = 0.68f;



    private Vector2 _moveTo;
    private Animator _animator;
    private Beast _beastScript;



    public void Init(Vector2 moveTo)
    {
        this._moveTo = moveTo;
    }

    protected override void Awake()
    {
        base.Awake();
        this._animator = this.GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this._beastScript = GameManager.instance.activeBeastClass;
        Beast.onBeastPower += this.HandleEvent_BeastPower;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Beast.onBeastPower -= this.HandleEvent_BeastPower;
    }

    private void HandleEvent_BeastPower()
    {
        this._animator.SetTrigger("Attack");
        this.StartCoroutine(this.DelayedMovementRoutine());
    }

    private IEnumerator DelayedMovementRoutine()
    {
        // Holds the mantis still for the 0.68-second hatch animation; WaitForSeconds uses scaled
        // time, so the wait stalls while the time scale is zero.
        yield return new WaitForSeconds(Hatch_Duration);

        // Moves one step per frame until the local position equals the target under Unity's
        // Vector2 equality, then recycles.
        while ((Vector2)this.transform.localPosition != this._moveTo)
        {
            this.gameObject.MoveTowardsPosition(this._moveTo, Vector2.zero, Move_Speed);

            yield return null;
        }

        ObjectPool.Recycle(this.gameObject);
    }

    protected override void InteractWithEnemyOnEnter(Enemy enemy)
    {
        enemy.TakeDamage(this._beastScript.damage * Damage_Multiplier, Knockback, 0f, true, true, true, true, false,
            AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
    }

    protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
    {
        enemyWeapon.GetHit(this._beastScript.damage * Damage_Multiplier);
    }
}
