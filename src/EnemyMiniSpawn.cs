using System.Collections;
using UnityEngine;

/// <summary>
/// A variation of EnemySpawn that is spawned by an EnemySpawn. Has only one lane to stay in that is selected when spawned. Flies slightly further from the Beast, then settles into an idle state.
/// </summary>
public class EnemyMiniSpawn : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        scrapValue = 2;
        maxHealth = 125;
        attackDelay = 0.2f;
        moveSpeed = 7f;
        startDepth = Depth.GroundHigh;

        // Starts idle; FlyBackwards, called by EnemySpawn, is what later sets it moving.
        _startingLogicState = LogicState.Idle;
        _startingAnimation = AnimationTrigger.Idle;
        parentLaneOffset = Vector2.zero;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Fly backwards a certain distance
    /// </summary>
    public void FlyBackwards()
    {
        StartCoroutine ( FlyBackwardsRoutine () );
    }

    /// <summary>
    /// Fly backwards a certain distance and then go into an idle state
    /// </summary>
    private IEnumerator FlyBackwardsRoutine ()
    {
        float distanceFromBeast = Vector2.Distance ( transform.localPosition, MapManager.instance.beastLocalPosition );
        // We want our point based on the parent's lane (parentLaneOffset), but we need to adjust it to account for this enemy's lane being different (laneOffset).
        float distanceVariance = EpicRandom.Range ( Base_Fly_Distance, Base_Fly_Distance + Fly_Distance_Variance );
        // The point is found in the parent's lane, then moved into this enemy's lane by taking
        // away parentLaneOffset and adding laneOffset. At 5 from the Beast it flies to between
        // about 7 and 11.
        Vector2 moveTo2D = gameObject.GetPointAtDistanceFromBeast ( distanceFromBeast + distanceVariance, parentLaneOffset ) - parentLaneOffset + laneOffset;
        // The loop ends only when the position equals the target exactly.
        while ( (Vector2)transform.localPosition != moveTo2D )
        {
            gameObject.MoveTowardsPosition ( moveTo2D, Vector2.zero, Fly_Speed );
            yield return null;
        }
        gameObject.FaceBeast ( laneOffset );

        // Waits 0.7 s facing the Beast before normal movement starts.
        yield return new WaitForSeconds ( Fly_Pause_Seconds );
        StartMoving ();
    }
    #endregion

    #region Private Values

    private const float Fly_Speed = 20;
    private const float Base_Fly_Distance = 2f;
    private const float Fly_Distance_Variance = 4f;
    private const float Fly_Pause_Seconds = 0.7f;
    public Vector2 parentLaneOffset;
    #endregion
}
