using UnityEngine;

/// <summary>
/// Makes its way down from the top of the map in a certain lane up until its close to the Beast. Pauses to fire X missiles in the lane and spacing the launch out over time. Less close to the Beast than an EnemyBomber and has a slightly longer delay. Despawns after a short duration.
/// </summary>
public class EnemyMissileShuttle : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        scrapValue = 30;
        maxHealth = 300;
        moveSpeed = 8;
        attackDelay = 0.4f;
        attackRate = 1;
        attackRange = 3.4f;
        knockbackMultiplier = 0.3f;
        startDepth = Depth.AirHigher;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        base.DoSpawnActions();
        _isDoneFiringMissiles = false;
        // The number of missiles for this spawn is picked once, here.
        _missilesToFire = EpicRandom.Range ( 2, 4 );
        _missileDelay = Missile_Launch_Delay;
        // The firing point, 9.5 from the Beast in this lane, is fixed at spawn.
        _moveTo = gameObject.GetPointAtDistanceFromBeast ( Safe_Distance, laneOffset );
        _movementDelay = Post_Missiles_Delay;
    }

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // Attack range is checked first, so once within 3.4 of the Beast it waits to attack and
        // fires no more missiles.
        if ( IsInAttackRange() )
        {
            ChangeLogicState ( LogicState.WaitToAttack );
            TriggerAnimation ( AnimationTrigger.Idle );
        }
        else if ( !_isDoneFiringMissiles )
        {
            if ( (Vector2)transform.localPosition != _moveTo )
            {
                gameObject.MoveTowardsPosition ( _moveTo, Vector2.zero, moveSpeed );
            }
            else
            {
                // The countdown runs only while parked at the firing point: the first missile
                // leaves 0.5 s after arrival, then one every 0.5 s.
                _missileDelay -= Time.deltaTime;
                if ( _missileDelay <= 0f )
                {
                    _missilesToFire--;
                    _missileDelay = Missile_Launch_Delay;
                    GameObject missile = CreateWeapon ( weaponType, weaponLoader, false, false );
                    // Up to 0.6 of sideways jitter either way keeps the missiles from lining up on
                    // one track.
                    missile.transform.localPosition += new Vector3 (EpicRandom.Range(-0.6f, 0.6f), 0, 0);
                    // When the count reaches zero or less the salvo ends.
                    if ( _missilesToFire <= 0 )
                    {
                        _isDoneFiringMissiles = true;
                        TriggerAnimation ( AnimationTrigger.Move );
                    }
                }
            }
        }
        else if ( _movementDelay > 0 )
        {
            // After the last missile it waits 1 s before walking on toward the Beast.
            _movementDelay -= Time.deltaTime;
        }
        else
        {
            MoveTowardsBeast ();
        }
    }
    #endregion

    #region Private Logic

    private const float Safe_Distance = 9.5f;
    private const float Missile_Launch_Delay = 0.5f;
    private const float Post_Missiles_Delay = 1f;

    private bool _isDoneFiringMissiles;
    private int _missilesToFire;
    private float _missileDelay;
    private float _movementDelay;
    private Vector2 _moveTo;
    #endregion
}
