using UnityEngine;

/// <summary>
/// Starts off invisible and moves toward the spot it needs to exist at which is closer to the Beast. Attacks three times and then leaves and despawns.
/// </summary>
public class EnemyPhase : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        scrapValue = 30;
        maxHealth = 200;
        attackDelay = 0.5f;
        attackRange = 3.1f;
        moveSpeed =  10f;
        startDepth = Depth.GroundHigh;
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        base.DoSpawnActions();
        // Half-transparent and without a collider while travelling, so hits cannot register on it
        // until it reappears.
        gameObject.GetComponentInChildren<Renderer>().material.color = _faded;
        gameObject.GetComponent<Collider2D>().enabled = false;
        hasReappeared = false;
        // The target is attackRange (3.1) beyond the Beast, on the far side of this lane.
        _moveTo = gameObject.GetPointOnOtherSideOfBeast ( attackRange, laneOffset );
    }
    #endregion

    #region Logic

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // It moves before the check, so arrival is noticed on the same frame.
        gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, moveSpeed);
        if ( (Vector2)transform.localPosition == _moveTo )
        {
            // The reappear steps run once; later frames only go back to WaitToAttack.
            if ( !hasReappeared )
            {
                gameObject.GetComponent<Collider2D> ().enabled = true;
                gameObject.GetComponentInChildren<Renderer> ().material.color = _solid;
                gameObject.FaceBeast ( laneOffset );
                hasReappeared = true;
            }
            ChangeLogicState(LogicState.WaitToAttack );
            TriggerAnimation ( AnimationTrigger.Idle );
        }
    }
    #endregion

    #region Private Logic

    private Vector2 _moveTo = new Vector2();
    private Color _faded = new Color(1, 1, 1, 0.5f);
    private Color _solid = new Color(1, 1, 1, 1);
    private bool hasReappeared;
    #endregion
}
