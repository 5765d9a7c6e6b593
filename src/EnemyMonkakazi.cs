using UnityEngine;

/// <summary>
/// A parody of existing nikuyumi that is a minor nuisance. The lowest amount of health out of any Enemy, moves the fastest, and deals a small amount of damage on death.
/// </summary>
public class EnemyMonkakazi : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 80;
        moveSpeed = 12;
        attackDelay = 0;
        scrapValue = 15;
        startDepth = Depth.Low;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Action that should take place just before a Weapon is spawned.
    /// </summary>
    public override void FrameEventCreateWeapon()
    {
        base.FrameEventCreateWeapon();
        // SelfDestruct follows the weapon creation, so it attacks once and then is gone.
        SelfDestruct();
    }
    #endregion
}
