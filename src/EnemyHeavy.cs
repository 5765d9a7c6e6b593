using UnityEngine;

/// <summary>
/// The Heavy is a slow but powerful enemy that has a long attack range. Despawns when it reaches a low enough health ratio.
/// </summary>
public class EnemyHeavy : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 400;
        moveSpeed = 3.7f;
        attackDamage = 1;
        scrapValue = 15;
        attackDelay = 0.5f;
        attackRate = 1f;
        // A long reach of 3.6 and a knockback multiplier of 0.33 let it attack from further out
        // and hold its ground when hit.
        attackRange = 3.6f;
        startDepth = Depth.GroundHigher;
        knockbackMultiplier = 0.33f;
    }
    #endregion
}
