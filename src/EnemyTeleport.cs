using UnityEngine;

/// <summary>
/// Walks toward the Beast down its lane and now and then vanishes in a sparkle, reappearing at the same distance in another lane. Stops to attack once in range.
/// </summary>
public class EnemyTeleport : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        scrapValue = 20;
        maxHealth = 175;
        attackDelay = 0.3f;
        moveSpeed = 5.5f;
        startDepth = Depth.GroundHigh;
        _currentTeleportTime = EpicRandom.Range(Teleport_Delay_Min, Teleport_Delay_Max);
    }
    #endregion

    #region Logic

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        if ( IsInAttackRange () )
        {
            ChangeLogicState ( LogicState.WaitToAttack );
            TriggerAnimation ( AnimationTrigger.Idle );
            return;
        }

        // Teleports only while still far enough out that the jump is worth it.
        _currentTeleportTime -= Time.deltaTime;
        if ( _currentTeleportTime <= 0f && gameObject.GetCurrentDistanceFromBeast () > Min_Teleport_Distance )
        {
            Teleport ();
            _currentTeleportTime = EpicRandom.Range(Teleport_Delay_Min, Teleport_Delay_Max);
            return;
        }
        MoveTowardsBeast ();
    }

    /// <summary>
    /// Leaves its lane in a sparkle and appears at the same distance from the Beast in a random other lane, with a new lane offset.
    /// </summary>
    private void Teleport ()
    {
        float distance = gameObject.GetCurrentDistanceFromBeast ();
        ParticleManager.instance.CreateParticle ( ParticleManager.ParticleType.SparkleOut, transform.localPosition, 0f, MapManager.MapLoader.High );

        MapManager.instance.PlaceEnemyAtDifferentRandomSpawner ( gameObject, true );
        gameObject.PlaceAtDistanceFromBeast ( distance, laneOffset );

        ParticleManager.instance.CreateParticle ( ParticleManager.ParticleType.Sparkle, transform.localPosition, 0f, MapManager.MapLoader.High );
    }
    #endregion

    #region Private Logic

    private const float Teleport_Delay_Min = 0.75f;
    private const float Teleport_Delay_Max = 1.25f;
    private const float Min_Teleport_Distance = 6f;

    private float _currentTeleportTime;
    #endregion
}
