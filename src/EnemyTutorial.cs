using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of the Beast's containment cell in the breakout tutorial, one class for all five pieces. Sits over the Beast where it was placed, never moves or attacks, and breaks after a few hits so the next piece is revealed. The Destroyed piece is what is left of the cell, broken by the Beast Power.
/// </summary>
public class EnemyTutorial : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        isTutorialEnemy = true;
        // Three hits from a 100 damage Beast break a wall piece; the Destroyed piece falls to any
        // power hit.
        maxHealth = enemyType == EnemyManager.EnemyType.TutorialDestroyed ? Destroyed_Health : Wall_Health;
        // Worth nothing, so breaking the cell gives no scrap, combo or bot count.
        scrapValue = 0;
        attackDamage = 0;
        moveSpeed = 0;
        knockbackMultiplier = 0;
        startDepth = Depth.AirHighest;

        _startingLogicState = LogicState.Idle;
        _startingAnimation = AnimationTrigger.Idle;
        _statusImmunities = new List<StatusEffect>() { StatusEffect.All };
        // Burning is let through: it is how the Salamancer's power deals its damage.
        _statusWhiteList = new List<StatusEffect>() { StatusEffect.Burning };
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        base.DoSpawnActions();
        // Only the first piece can be hit at once; WaveManager enables each later piece's collider
        // when it reveals that piece.
        gameObject.GetComponent<Collider2D>().enabled = enemyType == EnemyManager.EnemyType.TutorialUL;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Knockback, a revive or a removed effect can set the Move state; the cell stays put and goes
    /// back to idle.
    /// </summary>
    protected override void Move()
    {
        ChangeLogicState(LogicState.Idle);
        TriggerAnimation(AnimationTrigger.Idle);
    }
    #endregion

    #region Private Logic

    private const float Wall_Health = 250f;
    private const float Destroyed_Health = 1f;
    #endregion
}
