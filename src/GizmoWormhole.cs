/*
 * Wormhole that hits an enemy entering while it is ready with a fixed 300 damage, then goes on
 * cooldown for the beast's WormholeCooldown mutation total. The cooldown counts down in Update
 * using scaled time and pauses while beast timers are stopped. When it runs out, Open is set. Each
 * enable starts it ready.
 */
using UnityEngine;

public class GizmoWormhole : Gizmo
{
    private const float Attack_Damage = 300f;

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
    }

    protected override void Update()
    {
        base.Update();

        if (this._activeBeast == null)
        {
            return;
        }

        if (this._activeBeast.areBeastTimersStopped)
        {
            return;
        }

        if (this._currentCooldown > 0f)
        {
            this._currentCooldown -= Time.deltaTime;

            if (this._currentCooldown <= 0f)
            {
                this._animator.SetTrigger("Open");
            }
        }
    }

    protected override void InteractWithEnemyOnEnter(Enemy enemy)
    {
        if (this._currentCooldown > 0f)
        {
            return;
        }

        base.InteractWithEnemyOnEnter(enemy);

        this._animator.SetTrigger("Attack");

        enemy.TakeDamage(Attack_Damage, 0.5f, 100f, true, true, true, false, false, 
            AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
        // Damage has already landed at this point, so with no beast set the hit still counts, but
        // no cooldown starts and the next enemy is hit too.
        if (this._activeBeast == null)
        {
            return;
        }
        this._currentCooldown = this._activeBeast.GetTotalMutationValue(Mutation.BehaviorType.WormholeCooldown);
    }
}
