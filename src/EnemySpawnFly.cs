using UnityEngine;

/// <summary>
/// Spawns in opposite the initial lane and makes its way around the board like a record. Goes outward some distance and does a certain number of laps and then goes back-and-forth between the Beast to attack, remaining in the last clockwise lane it chose.
/// </summary>
public class EnemySpawnFly : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 150;
        moveSpeed = 7f;
        scrapValue = 5;
        knockbackMultiplier = 0;
        attackDelay = 0.1f;
        doesIgnoreOffset = true;
        startDepth = Depth.GroundHigh;
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        base.DoSpawnActions();
        _hasStartedOrbit = false;
        _hasFinishedOrbit = false;
        _laneIntersectCount = EpicRandom.Range(0, 1);
        _moveTo = gameObject.GetPointAtDistanceFromBeast(circleRadius, laneOffset);
        // Zeroed again on each spawn, since the orbit's end sets it back to 1; knockback has no
        // effect while it approaches and orbits.
        knockbackMultiplier = 0;
        _isCounterClockwise = EpicRandom.Range(1, 2) == 1;
        // A clockwise orbit needs one more lane crossing before it ends.
        if ( !_isCounterClockwise )
        {
            _laneIntersectCount++;
        }
    }
    #endregion

    #region Logic

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // Attack range is checked first, even while it approaches or orbits.
        if (IsInAttackRange())
        {
            ChangeLogicState(LogicState.WaitToAttack);
        }
        // Move to orbit distance away from Beast
        else if (!_hasStartedOrbit)
        {
            gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, moveSpeed);
            if ((Vector2)transform.localPosition == _moveTo)
            {
                _hasStartedOrbit = true;
            }
            return;
        }
        // Orbit until # of lane passes < X
        else if (!_hasFinishedOrbit)
        {
            bool isAtIntersect;
            // Orbits 1.5 times faster than it walks: 7 × 1.5 = 10.5.
            gameObject.RotateAroundBeast(moveSpeed * 1.5f, _isCounterClockwise, circleRadius, false, false, out isAtIntersect);
            if (isAtIntersect)
            {
                // The orbit ends when the count reaches zero or less, and normal knockback then
                // comes back.
                _laneIntersectCount--;
                if (_laneIntersectCount <= 0)
                {
                    knockbackMultiplier = _realKnockbackMultiplier;
                    _hasFinishedOrbit = true;
                    gameObject.FaceBeast(Vector2.zero);
                }
            }
            return;
        }
        // Move back and forth between Beast until death
        else
        {
            MoveTowardsBeast();
        }
    }
    #endregion

    #region Private Logic

    private bool _hasStartedOrbit;
    private bool _hasFinishedOrbit;
    private int _laneIntersectCount;
    private bool _isCounterClockwise;
    private Vector2 _moveTo;
    #endregion

    #region Private Values

    /// <summary>
    /// Distance from the Beast that the EnemySpawnFly will orbit around.
    /// </summary>
    private float circleRadius = 8f;
    private float _realKnockbackMultiplier = 1f;
    #endregion
}
