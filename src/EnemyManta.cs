using UnityEngine;

/// <summary>
/// An Enemy that moves forward and backwards toward and away from the Beast from the same lane.
/// </summary>
public class EnemyManta : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 800;
        moveSpeed = 2.85f;
        attackDamage = 1;
        scrapValue = 25;
        attackDelay = 0.5f;
        attackRate = 2f;
        attackRange = 3.4f;
        startDepth = Depth.GroundHigher;
        // A knockback multiplier of 0.1 and no knockback stun mean hits barely interrupt its
        // advance.
        knockbackMultiplier = 0.1f;
        knockbackStun = 0f;
    }
    #endregion
}
