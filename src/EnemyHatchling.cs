using UnityEngine;

/// <summary>
/// This enemy starts out slow and gradually speeds up. When defeated, spawns a Chick. 
/// </summary>
public class EnemyHatchling : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        maxHealth = 200;
        moveSpeed = Start_Speed;
        scrapValue = 15;
        attackDelay = 0.1f;
        knockbackMultiplier = 1.5f;
        startDepth = Depth.Low;
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        base.DoSpawnActions();
        // Reset on every spawn, so each spawn starts again from Start_Speed and not from the speed
        // it reached before.
        _currentSpeed = Start_Speed;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // Speed grows without limit while moving: after 1 s of movement it is 1 + 15 = 16, after 2
        // s it is 31.
        _currentSpeed += Acceleration * Time.deltaTime;
        moveSpeed = _currentSpeed;
        base.Move();
    }

    /// <summary>
    /// Action that should take place just before a Weapon is spawned.
    /// </summary>
    public override void FrameEventCreateWeapon()
    {
        base.FrameEventCreateWeapon();
        // SelfDestruct runs right after its weapon is created, so it attacks only once.
        SelfDestruct();
    }
    #endregion

    #region Private Methods

    private const float Start_Speed = 1f;
    private const float Acceleration = 15f;
    private float _currentSpeed;
    #endregion
}
