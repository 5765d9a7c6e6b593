/*
 * Pool that cycles between open and closed animation phases and weakens each enemy entering it for
 * 3 seconds. On enable it starts a 10-second open phase. When that ends it sets Close and waits a
 * cooldown equal to the beast's WeaknessPoolCooldown mutation total, then sets Open and restarts
 * the 10 seconds. Timers advance in FixedUpdate and pause while no beast is set or the beast's
 * timers are stopped.
 */
using UnityEngine;

public class GizmoWeaknessPool : Gizmo
{
    private const float Pool_Duration = 10f;
    private const float Weakness_Debuff_Duration = 3f;

    private float _currentDuration;
    private float _currentCooldown;
    private Animator _animator;
    private Beast _activeBeast;



    protected override void Awake()
    {
        base.Awake();
        this._animator = gameObject.GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this._activeBeast = GameManager.instance.activeBeastClass;
        this._currentCooldown = 0f;
        this._currentDuration = Pool_Duration;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (this._activeBeast == null)
        {
            return;
        }

        if (this._activeBeast.areBeastTimersStopped)
        {
            return;
        }

        if (this._currentDuration > 0f)
        {
            this._currentDuration -= Time.fixedDeltaTime;

            if (this._currentDuration <= 0f)
            {
                this._animator.SetTrigger("Close");
                // The cooldown is read when the pool closes; if the total is 0 or less, both
                // timers stay at or below zero and Open never fires.
                this._currentCooldown = this._activeBeast.GetTotalMutationValue(Mutation.BehaviorType.WeaknessPoolCooldown);
            }
        }
        else
        {
            if (this._currentCooldown > 0f)
            {
                this._currentCooldown -= Time.fixedDeltaTime;

                if (this._currentCooldown <= 0f)
                {
                    this._animator.SetTrigger("Open");
                    this._currentDuration = Pool_Duration;
                }
            }
        }
    }

    protected override void InteractWithEnemyOnEnter(Enemy enemy)
    {
        base.InteractWithEnemyOnEnter(enemy);

        enemy.ApplyWeakness(Weakness_Debuff_Duration);
    }
}
