using UnityEngine;

/// <summary>
/// A user-defined Enemy that moves around the Beast at eye level. It can shoot an immobilizing energy blast at the Beast. At certain points along the way it will stop for a moment and then charge up to a certain distance away from the Beast and then fire its beam. Next it will start rotating again and repeat for a random number of lanes. Knockback has no effect.
/// </summary>
public class EnemyRobotFist : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 750;
        // moveSpeed holds the charge speed of 13; moving to the safe point and rotating pass
        // Normal_Speed (10) directly.
        moveSpeed = Charge_Speed;
        scrapValue = 30;
        knockbackMultiplier = 0;
        attackDelay = 0f;
        attackRange = 3f;
        startDepth = Depth.AirHigh;
        doesIgnoreOffset = true;
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions ()
    {
        base.DoSpawnActions ();
        // Picks the lane passes and the safe point before the first move.
        ResetCharge ();
        _isRotating = false;
        _isCounterClockwise = EpicRandom.Range ( 0, 1 ) == 1;
        _chargePause = 0f;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // Charge point-blank at the Beast
        if ( IsInAttackRange () && _isCharging)
        {
            // Attack range counts only while charging; passing close during other phases does not
            // stop it.
            ChangeLogicState ( LogicState.WaitToAttack );
        }
        // Make a move to safe position
        else if ( !_isCharging && !_isRotating )
        {
            // Wind up the charge
            gameObject.MoveTowardsPosition ( _safePosition, Vector2.zero, Normal_Speed );
            if ( (Vector2)transform.localPosition == _safePosition )
            {
                // With lane passes left it rotates first, otherwise it charges straight away.
                if ( _lanePasses > 0 )
                {
                    _isRotating = true;
                }
                else
                {
                    _isCharging = true;
                    _chargePause = Charge_Pause_Duration;
                }
            }
        }
        // Charge at the Beast
        else if ( _isCharging )
        {
            // Wait for a bit to make the charge unavoidable and to make us within attack range (too)
            if ( _chargePause > 0f )
            {
                // The 0.4 s wind-up runs before it heads for the Beast.
                _chargePause -= Time.deltaTime;
            }
            if ( _chargePause <= 0f )
            {
                MoveTowardsBeast ();
            }
        }
        // Rotate around the board
        else if ( _isRotating )
        {
            bool isAtIntersect;
            gameObject.RotateAroundBeast ( Normal_Speed, _isCounterClockwise, Rotate_Distance, true, true, out isAtIntersect );
            if ( isAtIntersect )
            {
                _lanePasses--;

                // Direction flips at every lane crossing, so it sways back and forth instead of
                // circling.
                _isCounterClockwise = !_isCounterClockwise;
                if ( _lanePasses <= 0 )
                {
                    _chargePause = Charge_Pause_Duration;
                    _isCharging = true;
                    _isRotating = false;
                }
            }
        }
    }

    protected override void Attack ()
    {
        CreateWeapon ( weaponType, weaponLoader, false, false );
        // After firing it re-arms: new lane passes and a new safe point, then it moves again.
        ResetCharge ();
        StartMoving ();
    }

    /// <summary>
    /// A generic damage call that handles the Enemy reacting to being hit.
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="knockback"></param>
    /// <param name="critChanceWholeNumber"></param>
    /// <param name="canShake"></param>
    public override void TakeDamage ( float damage, float knockback, float critChanceWholeNumber, bool canShake, bool canPause, bool showDamagePopup,
                                      bool canCreateHitParticle, bool onlyPlaySoundOnDeath, AudioClip hitClip, AudioClip critClip )
    {
        // A hit during a charge or its wind-up cancels it and sends it back to the safe point.
        if ( _isCharging )
        {
            ResetCharge ();
        }
        base.TakeDamage ( damage, knockback, critChanceWholeNumber, canShake, canPause, showDamagePopup, canCreateHitParticle, onlyPlaySoundOnDeath, hitClip, critClip );
    }
    #endregion

    #region Private Logic

    /// <summary>
    /// Make everything charge-ready
    /// </summary>
    private void ResetCharge ()
    {
        _isCharging = false;
        _lanePasses = EpicRandom.Range ( 1, 3 );
        // The safe point is 9 from the Beast in its current direction, without lane offset.
        _safePosition = gameObject.GetPointAtDistanceFromBeast ( Rotate_Distance, Vector2.zero );
    }
    #endregion

    #region Private Values

    private const float Charge_Speed = 13f;
    private const float Normal_Speed = 10f;

    private const float Charge_Pause_Duration = 0.4f;
    private const float Rotate_Distance = 9f;

    private bool _isCounterClockwise;
    private int _lanePasses;
    private Vector2 _safePosition;
    private float _chargePause;
    private bool _isRotating;
    private bool _isCharging;
    #endregion
}
