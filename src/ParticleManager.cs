/*
 * Spawns particle effects from prefabs under Resources/Particles through ObjectPool and caches
 * each prefab by type. The CreateParticle overloads narrow down to one that takes an explicit
 * parent. That overload places, rotates, sorts and scales the spawned effect, then plays or stops
 * it. CreateParticlePool pre-fills a pool for an effect that will be used heavily, and CleanUp
 * destroys the pools over several frames and empties the cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour {
    /// <summary>
    /// Member names form the resource path in GetParticlePrefab, so renaming a member changes which
    /// prefab loads.
    /// </summary>
    public enum ParticleType {
        None = 0,

        BigEnemySplode = 1,
        Hearts = 2,
        EnergyHit = 3,
        IceTrail = 4,
        EnemyExplosion = 5,
        SpeedLines = 6,
        BloodDeath = 9,
        FireBurstDirection = 10,
        Sparkle = 12,
        SparkleOut = 14,
        DebrisExplode = 17,
        MiscSparks = 19,
        MiscSparks2 = 20,
        BombExplode = 21,
        DebrisExplodeFull = 22,
        OrbiterMaster = 23,
        BombExplodeLarge = 24,
        IceExplosion = 25,
        LowHpBuff = 26,
        KnockbackExplosion = 27,
        PowerReady = 28,

        CritUp = 29,
        DamageUp = 30,
        UpgradeFlourish = 31,

        CooldownUp = 32,
        IceHit = 33,
        GoldHit = 34,
        BeastRevive = 35,
        CarnaxBeamDeathLeft = 36,
        CarnaxBeamDeathRight = 37
    };

    /// <summary>
    /// Filled lazily by GetParticlePrefab; a type whose prefab is missing is cached as null.
    /// </summary>
    private Dictionary<ParticleType, GameObject> _loadedParticles;
    private static ParticleManager _instance;

    public static ParticleManager instance {
        get { return _instance; }
    }

    void Awake() {
        _instance = this;

        _loadedParticles = new Dictionary<ParticleType, GameObject>();
    }

    /// <summary>
    /// If we know we're going to be using a buttload of a particular effect, create a pool of it avoid freezes
    /// </summary>
    public void CreateParticlePool(ParticleType particleType, int poolSize) {
        // None has no prefab, so there is nothing to pool.
        if (particleType == ParticleType.None) return;

        ObjectPool.CreateOrAdjustPool(GetParticlePrefab(particleType), poolSize, true, false);
    }

    /// <summary>
    /// A coroutine that yields a frame after each prefab's pool is destroyed, spreading the work
    /// out. The cache is cleared last, so later requests load the prefabs again.
    /// </summary>
    public IEnumerator CleanUp() {
        foreach (GameObject particlePrefab in _loadedParticles.Values) {
            ObjectPool.DestroyAll(particlePrefab);

            yield return null;
        }

        _loadedParticles.Clear();
    }

    public GameObject CreateParticleOnBeast(ParticleType particleType, MapManager.MapLoader mapLoader) {
        // Uses the active beast's local position with no rotation.
        return CreateParticle(particleType, GameManager.instance.activeBeastObject.transform.localPosition, 0, mapLoader);
    }

    public GameObject CreateParticleOnObject(ParticleType particleType, GameObject targetObject, MapManager.MapLoader mapLoader) {
        // Takes only the target's z Euler angle, which is all a 2D rotation needs.
        return CreateParticle(particleType, targetObject.transform.localPosition, targetObject.transform.localRotation.eulerAngles.z, mapLoader);
    }

    /// <summary>
    /// Create a particle effect at a local position
    /// Uses default parent object, default sorting layer, and default sorting order
    /// </summary>
    public GameObject CreateParticle(ParticleType particleType, Vector2 localPosition, float zRotation, MapManager.MapLoader mapLoader) {
        // The map manager's own object serves as the scale reference.
        return CreateParticle(particleType, localPosition, zRotation, mapLoader, MapManager.instance.gameObject);
    }

    /// <summary>
    /// Create a particle effect at a local position
    /// </summary>
    public GameObject CreateParticle(ParticleType particleType, Vector2 localPosition, float zRotation, MapManager.MapLoader mapLoader, GameObject objectForScale, bool autoPlay = true, string sortingLayerName = "Default", int sortingOrder = 0) {
        // The parent is resolved from the map layer; a null result makes the next overload return
        // null.
        GameObject parentObject = MapManager.instance.GetLoaderByMapLayer(mapLoader);

        return CreateParticle(particleType, localPosition, zRotation, parentObject, objectForScale, autoPlay, sortingLayerName, sortingOrder);
    }

    /// <summary>
    /// Create a particle effect at a local position
    /// </summary>
    public GameObject CreateParticle(ParticleType particleType, Vector2 localPosition, float zRotation, GameObject parentObject, GameObject objectForScale, bool autoPlay = true, string sortingLayerName = "Default", int sortingOrder = 0) {
        if (particleType == ParticleType.None) return null;
        if (parentObject == null) return null;

        GameObject particlePrefab = GetParticlePrefab(particleType);

        if (particlePrefab == null) { 
            Debug.Log("Particle Prefab does not exist: " + particleType);
            return null;
        }

        // A pooled instance may keep a scale from an earlier use, so scale is reset right after
        // spawning and again after parenting.
        GameObject particle = ObjectPool.Spawn(particlePrefab);
        particle.transform.localScale = Vector3.one;

        ParticleSystem ps = particle.GetComponent<ParticleSystem>();

        if (ps == null) {
            Debug.LogError("Particle " + particle.name + " does not have particle system!");
            return null;
        }

        ParticleScaler pScaler = particle.GetComponent<ParticleScaler>();

        if (pScaler == null) {
            Debug.LogError("Particle " + particle.name + " must have ParticleScaler");
            return null;
        }
        //add z rotation to particle offset and to base rotation
        Vector3 euler = new Vector3(0, 0, zRotation + pScaler.zRotation);
        Quaternion newRot = Quaternion.Euler(euler);

        // Passing false keeps the local transform rather than the world pose, and position, scale
        // and rotation are set after parenting so they are relative to the new parent.
        particle.transform.SetParent(parentObject.transform, false);
        particle.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0);
        particle.transform.localScale = Vector3.one;
        particle.transform.localRotation = newRot;

        // Sorting settings apply only when the particle system has a Renderer.
        Renderer r = ps.GetComponent<Renderer>();
        if (r != null) {
            r.sortingLayerName = sortingLayerName;
            r.sortingOrder = sortingOrder;
        }

        pScaler.SetObjectToTrackScale(objectForScale);
        // Calling Update immediately applies the tracked scale before the effect starts, not one
        // frame later.
        pScaler.Update();

        if (autoPlay) {
            ps.Play(true);
        } else {
            // With autoPlay off, the effect is left stopped for the caller to play.
            ps.Stop();
        }

        return particle;
    }

    public GameObject GetParticlePrefab(ParticleType particleType) {
        if (_loadedParticles.ContainsKey(particleType))
            return _loadedParticles[particleType];

        // e.g. ParticleType.Hearts loads "Particles/ParticleHearts"; the result is cached even
        // when null.
        GameObject particlePrefab = Resources.Load<GameObject>("Particles/Particle" + particleType);
        _loadedParticles[particleType] = particlePrefab;

        return particlePrefab;
    }
}
