using UnityEngine;

/// <summary>
/// The Stutter is a middle-of-the road health enemy that alternates between long motion in its lane and long pauses. Stops to attack at a certain distance.
/// </summary>
public class EnemyStutter : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 225;
        moveSpeed = 6.7f;
        attackDelay = 0.2f;
        scrapValue = 20;
        _hasStartedPause = false;
        _currentPauseTime = 0f;
        // Set to moving as soon as its stats are initialised.
        StartMoving ();
    }
    #endregion

    #region Logic

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // Walk towards the beast until where you should pause
        if ( IsInAttackRange () )
        {
            // Attack range is checked first, so an enemy already in range skips the pause.
            ChangeLogicState ( LogicState.WaitToAttack );
            TriggerAnimation ( AnimationTrigger.Idle );
            return;
        }
        else if ( !_hasStartedPause )
        {
            // The pause point is 6 from the Beast in this lane and is worked out again each frame.
            Vector2 pauseLocation = gameObject.GetPointAtDistanceFromBeast(Pause_Distance, laneOffset);
            gameObject.MoveTowardsPosition(pauseLocation, Vector2.zero, moveSpeed);
            if ( (Vector2)transform.localPosition == pauseLocation )
            {
                _hasStartedPause = true;
                // Pauses 0.75 s once; _hasStartedPause stays true, so the pause is not repeated
                // until InitStats clears it.
                _currentPauseTime = Duration_Pause_Seconds;
                TriggerAnimation ( AnimationTrigger.Idle );
            }
            return;
        }
        // Pause until you should resume moving
        else if ( _hasStartedPause && _currentPauseTime > 0 )
        {
            _currentPauseTime -= Time.deltaTime;
            if ( _currentPauseTime <= 0 )
            {
                TriggerAnimation ( AnimationTrigger.Move );
            }
            return;
        }
        // Resume moving
        MoveTowardsBeast();
    }

    /// <summary>
    /// An action that happens after knockback resumes motion
    /// </summary>
    protected override void CustomPostKnockbackAction ()
    {
        base.CustomPostKnockbackAction ();
        // Knockback cancels whatever pause is left, so it walks on at once.
        _currentPauseTime = 0f;
    }
    #endregion

    #region Private Logic

    private const float Pause_Distance = 6f;
    private const float Duration_Pause_Seconds = 0.75f;

    private bool _hasStartedPause;
    private float  _currentPauseTime;
    #endregion
}
