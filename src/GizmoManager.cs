/*
 * Loads gizmo prefabs from Resources on first request, caches them per GizmoType, and spawns and
 * pre-sizes their instances through ObjectPool. GetGizmoPrefab is the load path that both
 * CreateGizmo and CreateGizmoPool use. CleanUp runs during end-of-game cleanup: it destroys all
 * pooled instances of each cached prefab, one prefab per frame, then empties the cache so the next
 * game loads the prefabs again.
 */
using UnityEngine;
public class GizmoManager : MonoBehaviour
{
    /// <summary>
    /// Each member name is appended to "Gizmos/Gizmo" to form the Resources path, so renaming a
    /// member changes which prefab loads.
    /// </summary>
    public enum GizmoType
    {
        FireAura,
        Shockwave,
        OrbiterNormal, //BioHazard
        OrbiterSlow, //BioHazard
        OrbiterBomb, //BioHazard
        Mine, //BioHazard
        Wormhole, //BioHazard
        Lightning, //BioHazard
        Thorns, //BioHazard
        SteamBlast, //BioHazard
        OrbiterPoison, //BioHazard
        Scuttlebug, //BioHazard
        OrbiterBouncer, //BioHazard
        WeaknessPool, //BioHazard
        OrbiterSpeed, //BioHazard
        Shield, //BioHazard
        ShieldBurst, //BioHazard
        FrozenIce, //All Yeti
        YetiIce, //YetiMk2
        StrengthSerum, //All Kartherax
        DamageExplosion, //Kartherax
        Vortex, //All Salamancer
        VortexBlast, //Salamancer
        AuraOrbiterMaster, //CarnaxJr_Planetarium
        AuraLowHpDamage, //Frogzard_CriticalMash
        ToxicMantisBlast, //BugMaster_Infestation
        ToxicMantisSpawn, //Infestation
        MaxHpBlast, //Nanobot_Overload
        NovaBomb, //Bionic_Overload
        CarnaxJrAura, //CarnaxJr_Transportation
        CarnaxJrBeam, //Transportation
        SalamancerExplode, //Hat_ImplodingBulb
        SalamancerPowerExplode, //ImplodingBulb
        LargeShockwave, //Sting_BigBoom
        YetiIcicle, //BabyYeti_YetiCreation
        MantisBugMaster, //MantisInfestation
        HazardStunwave, //Hazard_ToxicDischarge
        KartheraxSquidling, //Kartherax_LivingSegmentation
        FrogzardQuake, //Frogzard_EarthQuake
        FrogzardCritQuake, //Frogzard_EarthQuake_Critical
    }
    /// <summary>
    /// Holds one entry per requested type, including null for any prefab that failed to load.
    /// </summary>
    private System.Collections.Generic.Dictionary<GizmoType, GameObject> _loadedGizmos;
    private static GizmoManager _instance;
    public static GizmoManager instance
    {
        get { return _instance; }
    }
    private void Awake()
    {
        _instance = this;
        _loadedGizmos = new System.Collections.Generic.Dictionary<GizmoType, GameObject>();
    }
    /// <summary>
    /// Yields once after each non-null prefab, spreading destruction across frames. Null entries
    /// are skipped without yielding.
    /// </summary>
    public System.Collections.IEnumerator CleanUp()
    {
        foreach (GameObject gizmoPrefab in _loadedGizmos.Values)
        {
            if (gizmoPrefab == null)
            {
                continue;
            }
            ObjectPool.DestroyAll(gizmoPrefab);
            yield return null;
        }
        _loadedGizmos.Clear();
    }
    public GameObject GetGizmoPrefab(GizmoType gizmoType)
    {
        // A failed load is cached as null as well, so a missing prefab is not retried until
        // CleanUp clears the cache. For example, FireAura loads "Gizmos/GizmoFireAura".
        if (_loadedGizmos.ContainsKey(gizmoType))
        {
            return _loadedGizmos[gizmoType];
        }
        GameObject gizmoObj = Resources.Load<GameObject>("Gizmos/Gizmo" + gizmoType.ToString());
        _loadedGizmos[gizmoType] = gizmoObj;
        return gizmoObj;
    }
    public GameObject CreateGizmo(GizmoType gizmoType)
    {
        GameObject gizmoPrefab = GetGizmoPrefab(gizmoType);
        // Returns null when the prefab could not be loaded, instead of spawning.
        if (gizmoPrefab != null)
        {
            GameObject gizmo = ObjectPool.Spawn(gizmoPrefab);
            gizmo.transform.localScale = Vector3.one; //Fix the prefab default weirdness
            return gizmo;
        }
        return null;
    }
    public void CreateGizmoPool(GizmoType gizmoType, int poolSize)
    {
        // Loads the prefab if it is not cached yet, then asks ObjectPool to size that prefab's
        // pool.
        GameObject gizmoPrefab = GetGizmoPrefab(gizmoType);
        ObjectPool.SetPoolSize(gizmoPrefab, poolSize);
    }
}
