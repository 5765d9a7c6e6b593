using UnityEngine;

/// <summary>
/// The Guard regularly walks toward the Beast without stopping. Killed when it reaches a low enough health ratio (either by the Beast's attacks or natural cooldown).
/// </summary>
public class EnemyGuard : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        scrapValue = 10;
        maxHealth = 95;
        attackDelay = 0.2f;
        moveSpeed = 6.4f;
        startDepth = Depth.GroundHigh;
    }
    #endregion
}
