using UnityEngine;

/// <summary>
/// The Projectile is a middle-of-the road health enemy that alternates between walking and pausing in its lane moving toward the Beast. Stops to attack at a certain distance.
/// </summary>
public class EnemyProjectile : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 350;
        moveSpeed = 5.25f;
        attackDelay = 0.4f;
        attackRate = 1;
        attackRange = 3;
        scrapValue = 25;
        // Starts in the walking phase with a full 0.7 s walk.
        _currentWalkWaitTime = Duration_Walk_Seconds;
        _isWalking = true;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // Attack range is checked first; reaching it stops the walk and wait cycle.
        if ( IsInAttackRange () )
        {
            ChangeLogicState ( LogicState.WaitToAttack );
            TriggerAnimation ( AnimationTrigger.Idle );
            _isWalking = false;
            return;
        }
        // Update the timer that controls when the Enemy is waiting or walking
        _currentWalkWaitTime -= Time.deltaTime;
        // The cycle repeats 0.7 s of walking, then 1.25 s of waiting.
        if ( _currentWalkWaitTime <= 0f )
        {
            _isWalking = !_isWalking;
            AnimationTrigger animationTrigger = _isWalking ? AnimationTrigger.Move : AnimationTrigger.Idle;
            TriggerAnimation ( animationTrigger );
            _currentWalkWaitTime = _isWalking ? Duration_Walk_Seconds : Duration_Wait_Seconds;
        }
        if ( _isWalking )
        {
            MoveTowardsBeast ();
        }
    }

    /// <summary>
    /// An action that happens after knockback resumes motion
    /// </summary>
    protected override void CustomPostKnockbackAction ()
    {
        base.CustomPostKnockbackAction ();
        // After knockback it always resumes walking with a fresh 0.7 s, even if it was waiting
        // before.
        _isWalking = true;
        _currentWalkWaitTime = Duration_Walk_Seconds;
    }
    #endregion

    #region Private Logic

    private const float Duration_Walk_Seconds = 0.7f;
    private const float Duration_Wait_Seconds = 1.25f;

    private float _currentWalkWaitTime;
    private bool _isWalking = true;
    #endregion
}
