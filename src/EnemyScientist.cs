using System.Collections;
using UnityEngine;

/// <summary>
/// Starts off in Wave 0 of the Tutorial and stays in place for a bit before walking towards the Beast. Sits in place to show off Enemy behavior and despawns after a duration. Only Tutorial character.
/// </summary>
public class EnemyScientist : Enemy
{
    #region Initializations

    /// <summary>
    /// Called first.
    /// </summary>
    protected override void OnEnable ()
    {
        base.OnEnable();
        // Subscribed on enable and removed on disable, so a disabled Scientist does not react and
        // the static event drops it.
        WaveManager.onTutorialProgressChange += HandleTutorialProgressChange;
    }

    /// <summary>
    /// Called last.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        WaveManager.onTutorialProgressChange -= HandleTutorialProgressChange;
    }

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        attackDamage = 0;
        maxHealth = 95;
        attackRange = 4.5f;
        moveSpeed = 4;
        attackRate = 1.5f;
        scrapValue = 25;
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions ()
    {
        base.DoSpawnActions ();

        // Placed 7.5 from the Beast and kept idle until the tutorial count is reached.
        gameObject.PlaceAtDistanceFromBeast ( Initial_Distance, Vector2.zero );
        ChangeLogicState ( LogicState.Idle );
        TriggerAnimation ( AnimationTrigger.Idle );
    }
    #endregion

    #region Logic

    /// <summary>
    /// When a certain number of Enemies have been killed, it's time for the Scientist to walk over towards the Beast
    /// </summary>
    private void HandleTutorialProgressChange ( int deadEnemies )
    {
        // An exact match: the walk starts only on the notice where the count is 4, and later
        // counts do nothing.
        if ( deadEnemies == Wait_Until_Enemy_Count )
        {
            StartCoroutine ( TurnAndWalkToBeastRoutine () );
        }
    }

    /// <summary>
    /// Pause for a second and then begin to walk towards the Beast
    /// </summary>
    private IEnumerator TurnAndWalkToBeastRoutine ()
    {
        yield return new WaitForSeconds ( 1f );
        // Starts walking after a one-second pause.
        StartMoving ();
    }

    /// <summary>
    /// Handles movement while Move logic state is active
    /// </summary>
    protected override void Move ()
    {
        if ( !IsInAttackRange () )
        {
            MoveTowardsBeast ();
        }
        else
        {
            // Stops once in range and plays its custom state instead of attacking.
            ChangeLogicState ( LogicState.Idle );
            TriggerAnimation ( AnimationTrigger.CustomState );
        }
    }
    #endregion

    #region Private Logic

    private const float Initial_Distance = 7.5f;
    private const int Wait_Until_Enemy_Count = 4;
    #endregion
}
