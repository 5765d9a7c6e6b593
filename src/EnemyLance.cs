using System.Collections;
using UnityEngine;

/// <summary>
/// The Lance is an ethereal creature that moves pretty quickly, as if it is sittings on someone's shoulder. Once it reaches a far enough distance, it starts sliding towards and past the beast.
/// </summary>
public class EnemyLance : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        scrapValue = 25;
        maxHealth = 275;
        attackDelay = 0.1f;
        attackRate = 5;
        attackRange = 3.5f;
        moveSpeed = 10;
        startDepth = Depth.GroundHigh;
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        base.DoSpawnActions ();
        // Cleared on each spawn, so a new life starts with knockback working.
        _ignoreKnockback = false;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Action that should take place just before a Weapon is spawned.
    /// </summary>
    public override void FrameEventCreateWeapon()
    {
        // Set before the base call, so no hit landing from here on through the charge can knock it
        // back.
        _ignoreKnockback = true;
        base.FrameEventCreateWeapon ();

        // Any knockback coroutine still running is stopped so it cannot move the Lance while it
        // charges.
        if ( _knockbackRoutineReference != null )
        {
            StopCoroutine ( _knockbackRoutineReference );
        }
        // The reference is kept so CustomPrepareForSuck can stop the charge.
        _chargeThroughBeastRoutineReference = ChargeThroughBeastRoutine ();
        StartCoroutine ( _chargeThroughBeastRoutineReference );
    }

    /// <summary>
    /// Every Enemy can Attack and Move, how each Enemy goes about it may be different.
    /// Charge purely in one direction through the Beast and then turn around and charge back the other way.
    /// </summary>
    private IEnumerator ChargeThroughBeastRoutine ()
    {
        // The target lies Charge_Distance (8) beyond the Beast on the far side of this lane.
        Vector2 moveTo = gameObject.GetPointOnOtherSideOfBeast ( Charge_Distance, laneOffset );
        while ( (Vector2)gameObject.transform.localPosition != moveTo )
        {
            if ( !CanMove() )
            {
                yield break;
            }
            // laneOffset was already given when moveTo was worked out, so none is added here.
            gameObject.MoveTowardsPosition ( moveTo, Vector2.zero, Charge_Speed );
            yield return null;
        }
        // On the far side it waits 0.4 s, turns to face the Beast, idles 0.35 s, then moves again.
        yield return new WaitForSeconds ( 0.4f );
        gameObject.FaceBeast ( laneOffset );
        ChangeLogicState ( LogicState.Idle );
        yield return new WaitForSeconds ( 0.35f );
        StartMoving ();
        ChargeComplete ();
    }

    /// <summary>
    /// Handle anything that needs to happen right after the charge completes
    /// </summary>
    private void ChargeComplete ()
    {
        _ignoreKnockback = false;
    }

    /// <summary>
    /// Can be called before either moving the enemy back to the top of the map or suspending
    /// </summary>
    protected override void CustomPrepareForSuck ()
    {
        base.CustomPrepareForSuck();
        if ( _chargeThroughBeastRoutineReference != null )
        {
            StopCoroutine ( _chargeThroughBeastRoutineReference );
        }
        // The stopped charge will never reach its end, so knockback is restored here.
        ChargeComplete ();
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
        if ( _ignoreKnockback )
        {
            // During a charge the damage still applies, only the knockback is dropped.
            knockback = 0f;
        }
        base.TakeDamage ( damage, knockback, critChanceWholeNumber, canShake, canPause, showDamagePopup, canCreateHitParticle, onlyPlaySoundOnDeath, hitClip, critClip );
    }
    #endregion

    #region Private Logic

    private const float Charge_Speed = 30;
    private const float Charge_Distance = 8;

    private bool _ignoreKnockback;

    private IEnumerator _chargeThroughBeastRoutineReference;
    #endregion
}
