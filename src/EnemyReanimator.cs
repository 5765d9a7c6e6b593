using System.Collections;
using UnityEngine;

/// <summary>
/// The Reanimator is a middle-of-the road health enemy that moves steadily forward until it gets close enough to the Beast to stop and attack. Once it takes enough damage it falls and reanimates a second time.
/// </summary>
public class EnemyReanimator : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 400;
        moveSpeed = 5.5f;
        scrapValue = 15;
        attackDelay = 0.3f;
        knockbackMultiplier = 0.8f;
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        base.DoSpawnActions();
        _hasReanimated = false;
        // Turned back on at spawn because the fake-death routine turns it off.
        GetComponent<Collider2D>().enabled = true;
    }
    #endregion

    #region Logic

    /// <summary>
    /// An action used to determine how enemies react to being attacked.
    /// </summary>
    protected override void CustomPostKnockbackAction ()
    {
        // Only the first knockback sets off the fake death; later ones use the base behaviour.
        if ( !_hasReanimated )
        {
            _hasReanimated = true;
            StartCoroutine ( DieAndReanimateRoutine () );
        }
        else
        {
            base.CustomPostKnockbackAction ();
        }
    }

    /// <summary>
    /// Wait for a bit, pause after the fall, and then resume moving
    /// </summary>
    private IEnumerator DieAndReanimateRoutine ()
    {
        // It falls only once none of Freeze, Stasis or Stun is active.
        while ( HasStatusEffect ( StatusEffect.Freeze ) || HasStatusEffect ( StatusEffect.Stasis ) || HasStatusEffect ( StatusEffect.Stun ) )
        {
            yield return null;
        }
        // The collider stays off for the fall and the rise, about 1 + 0.6 = 1.6 s; it moves again
        // 0.15 s after that.
        GetComponent<Collider2D> ().enabled = false;
        ChangeLogicState ( LogicState.Idle );
        TriggerAnimation ( AnimationTrigger.CustomState );
        yield return new WaitForSeconds ( Duration_Fake_Death_Seconds );

        TriggerAnimation ( AnimationTrigger.CustomState2 );
        yield return new WaitForSeconds ( Duration_Reanimate_Seconds );
        GetComponent<Collider2D> ().enabled = true;

        yield return new WaitForSeconds ( Duration_Walk_Pause );
        StartMoving ();
    }

    /// <summary>
    /// Performs any death-related logic. Goes through any clean up necessary and notifies any other classes. Can trigger Death Effects.
    /// </summary>
    /// <param name="killedByBeast">If false, death was caused by some external source</param>
    protected override void Die ( bool killedByBeast = true )
    {
        // onEarlyDeath fires only for a death before the fake death has begun.
        if ( !_hasReanimated && onEarlyDeath != null )
        {
            onEarlyDeath ();
        }
        
        base.Die ( killedByBeast );
    }

    #endregion

    #region Private Logic

    private const float Duration_Fake_Death_Seconds = 1f;
    private const float Duration_Reanimate_Seconds = 0.6f;
    private const float Duration_Walk_Pause = 0.15f;

    private bool _hasReanimated;

    public delegate void EarlyDeathEvent ();
    /// <summary>
    /// Static, so one subscriber hears every Reanimator.
    /// </summary>
    public static EarlyDeathEvent onEarlyDeath;
    #endregion
}
