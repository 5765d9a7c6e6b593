using UnityEngine;

/// <summary>
/// Walks toward the beast, pauses, and then enters scanning mode where it pushes on the Beast's plates until it finds broken ones. When it finds one it hangs out for a bit, then leaves and despawns.
/// </summary>
public class EnemyHealth : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 1;
        moveSpeed = 16f;
        attackRange = 3;
        scrapValue = 10;
        startDepth = Depth.GroundHigh;
        attackDamage = 0;
        _isWalkingToBeast = true;
        _hasPaused = false;
        _currentPauseTime = 0;

        // Immune to every status effect.
        _statusImmunities = new System.Collections.Generic.List<StatusEffect>() { StatusEffect.All };
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        AddStatusEffect(StatusEffect.HealthBot);
    }
    #endregion

    #region Logic

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // Measured to the Beast's position itself, without laneOffset.
        bool hasReachedPauseDistance = Vector2.Distance(transform.localPosition, MapManager.instance.beastLocalPosition) < Pause_Distance;

        // The pause timer is checked first, so the one-second pause runs out before any other
        // branch is reached.
        if ( _currentPauseTime > 0 )
        {
            _currentPauseTime -= Time.deltaTime;
            if ( _currentPauseTime <= 0 )
            {
                TriggerAnimation ( AnimationTrigger.Move );
            }
        }
        else if ( hasReachedPauseDistance && !_hasPaused )
        {
            // _hasPaused makes this pause happen once, until InitStats clears it again.
            _currentPauseTime = Duration_Pause_Seconds;
            TriggerAnimation ( AnimationTrigger.Idle );
            _hasPaused = true;
        }
        else if ( IsInAttackRange () && _isWalkingToBeast )
        {
            // Once in attack range it turns around and never walks toward the Beast again; it
            // heads back to its spawner from here on.
            _isWalkingToBeast = false;
            gameObject.FaceAwayFromBeast ( laneOffset );
        }
        else if ( _isWalkingToBeast )
        {
            MoveTowardsBeast ();
        }
        else
        {
            // Die if no longer walking to beast and you reach the spawn location
            if ( Vector2.Distance ( transform.localPosition, MapManager.instance.GetSpawnLocalPosition ( spawner ) ) < 0.25f + Mathf.Abs(laneOffset.x) )
            {
                // Leaving by the spawn point counts as an external death, so the Beast gains no
                // health.
                Die ( false );
            }
            else
            {
                gameObject.MoveTowardsPosition ( MapManager.instance.GetSpawnLocalPosition ( spawner ), laneOffset, moveSpeed );
            }
        }
    }

    /// <summary>
    /// Performs any death-related logic. Goes through any clean up necessary and notifies any other classes. Can trigger Death Effects.
    /// </summary>
    /// <param name="killedByBeast">If false, death was caused by some external source</param>
    protected override void Die ( bool killedByBeast = true )
    {
        if ( killedByBeast )
        {
            // The Beast gains 1 health, or 2 when its DoubleHealthGains mutation value is above
            // zero.
            int hp = 1;
            if ( GameManager.instance.activeBeastClass.GetTotalMutationValue ( Mutation.BehaviorType.DoubleHealthGains ) > 0 )
            {
                hp = 2;
            }

            GameManager.instance.activeBeastClass.health += hp;
            ParticleManager.instance.CreateParticle ( ParticleManager.ParticleType.Hearts, transform.localPosition, 0, MapManager.MapLoader.High );
        }

        base.Die ( killedByBeast );
    }
    #endregion

    #region Private Logic

    private const float Pause_Distance = 9.5f;
    private const float Duration_Pause_Seconds = 1f;
    private bool _hasPaused;
    private float _currentPauseTime;
    private bool _isWalkingToBeast = true;
    #endregion
}
