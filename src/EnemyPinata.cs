using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A user-defined Enemy that has tons of health and does not deal damage. Moves around the edge of the Map in a speedy fashion for a short time and then fades away. Killed from afar. Has a health bar displayed underneath in the UI.
/// </summary>
public class EnemyPinata : Enemy
{
    #region Initializations

    /// <summary>
    /// Initialize stats.
    /// </summary>
    protected override void InitStats()
    {
        // For example, at wave 10 this gives 3000 + (500 + 10) = 3510 health.
        maxHealth = 3000 + ( 500 + WaveManager.instance.currentWave );
        moveSpeed = 7f;
        attackRange = 0;
        scrapValue = 5000;
        knockbackMultiplier = 0;
        startDepth = Depth.GroundHigh;
        attackDamage = 0;
    }

    /// <summary>
    /// Anything that HAS to happen immediately upon spawning. Can be called when instantly spawning or when spawning in after a delay.
    /// </summary>
    public override void DoSpawnActions()
    {
        base.DoSpawnActions();
        // Always starts at the Top spawner, whichever spawner it was given.
        gameObject.transform.localPosition = MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.Top);
        gameObject.FaceBeast ( Vector2.zero );
        _moveTo2D = gameObject.GetPointAtDistanceFromBeast(Orbit_Distance, laneOffset);
        _lanePasses = 0;
        _hasStartedOrbit = false;
        _hasFinishedOrbit = false;
        _isCounterClockwise = EpicRandom.Range(1, 2) == 1;
        // Zero, so the first hit always awards scrap.
        _currentScoreCooldown = 0;
    }
    #endregion

    #region Logic

    /// <summary>
    /// Every frame
    /// </summary>
    protected override void Update ()
    {
        base.Update();
        // The cooldown counts down in Update, not in Move, so it keeps running in every logic
        // state.
        if ( _currentScoreCooldown > 0 )
        {
            _currentScoreCooldown -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Moves according to the current logic state. Also handles all movement and collision logic as well a special actions that should be performed while moving.
    /// </summary>
    protected override void Move()
    {
        // Move to orbit distance away from Beast
        if ( !_hasStartedOrbit )
        {
            gameObject.MoveTowardsPosition ( _moveTo2D, Vector2.zero, moveSpeed );
            if ( (Vector2)transform.localPosition == _moveTo2D )
            {
                _hasStartedOrbit = true;
            }
            return;
        }

        // Orbit until # of lane passes < X
        if ( !_hasFinishedOrbit )
        {
            bool isAtIntersect;
            // Circles at Orbit_Distance (4) from the Beast.
            gameObject.RotateAroundBeast ( moveSpeed, _isCounterClockwise, Orbit_Distance, false, false, out isAtIntersect );
            if ( isAtIntersect )
            {
                _lanePasses++;
                // After 8 lane crossings it heads back to the Top spawner.
                if ( _lanePasses >= Lane_Passes_Until_Leaves )
                {
                    _hasFinishedOrbit = true;
                    _moveTo2D = MapManager.instance.GetSpawnLocalPosition ( MapManager.Spawner.Top );
                    gameObject.FacePosition ( _moveTo2D, Vector2.zero );
                }
            }
            return;
        }

        // Move to the spawn point and die
        gameObject.MoveTowardsPosition ( _moveTo2D, Vector2.zero, moveSpeed );
        if ( (Vector2)transform.localPosition == _moveTo2D )
        {
            // Leaving the map is passed as an external death, not a kill by the Beast.
            Die ( false );
        }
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
        // At most one award of 15 scrap per 0.25 s: ten hits inside 0.25 s still give only 15.
        if ( _currentScoreCooldown <= 0f )
        {
            GameManager.instance.activeBeastClass.IncreaseScrap(Score_Per_Hit);
            PopupUIManager.instance.CreateScrapPopup(Score_Per_Hit, transform.position);

            _currentScoreCooldown = Score_Cooldown;
        }

        // do false for canpause as well
        base.TakeDamage(
            damage,      knockback,   critChanceWholeNumber,
            canShake,    false,        showDamagePopup,   canCreateHitParticle, false,
            hitClip,     critClip
        );
    }
    #endregion

    #region Private Logic

    private int             Score_Per_Hit                   = 15;
    private float           Orbit_Distance                  = 4f;
    private float           Lane_Passes_Until_Leaves        = 8f;
    private float           Score_Cooldown                  = 0.25f;

    private Vector2         _moveTo2D;
    private int             _lanePasses;
    private bool            _hasStartedOrbit;
    private bool            _hasFinishedOrbit;
    private bool            _isCounterClockwise;
    private float           _currentScoreCooldown;
    #endregion
}
