using UnityEngine;

/// <summary>
/// Has higher health and moves a little slower than an EnemyBomber. At a random interval, spawns between 0 and 3 EnemySpawnMinions. These enemies fly straight back towards the spawn point some distance away. After reaching that distance, they stop and wait to either despawn after a certain amount if time or when the EnemySpawn gets killed.
/// </summary>
public class EnemySpawn : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        scrapValue = 10;
        maxHealth = 400;
        attackDelay = 0.2f;
        moveSpeed = 4;
        knockbackMultiplier = 0.7f;
        startDepth = Depth.GroundHigh;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Performs any death-related logic. Goes through any clean up necessary and notifies any other classes. Can trigger Death Effects.
    /// </summary>
    /// <param name="killedByBeast">If false, death was caused by some external source</param>
    protected override void Die ( bool killedByBeast = true )
    {
        // The minions are created while this enemy's position and lane are still at hand, before
        // base.Die.
        int randomChildren = EpicRandom.Range (0, 4);
        for (int i = 0; i < randomChildren; i++)
        {
            GameObject child = SpawnEnemyAtCurrentPosition ( EnemyManager.EnemyType.MiniSpawn, true );
            EnemyMiniSpawn miniSpawn = child.GetComponent<EnemyMiniSpawn> ();
            // Each child keeps the parent's spawner and lane as parentLaneOffset but gets its own
            // random lane; FlyBackwards uses both to place it.
            miniSpawn.spawner = spawner;
            miniSpawn.parentLaneOffset = laneOffset;
            miniSpawn.laneOffset = MapManager.instance.GetRandomLaneOffset ( spawner );
            miniSpawn.FlyBackwards ();
        }

        base.Die ( killedByBeast );
    }
    #endregion
}
