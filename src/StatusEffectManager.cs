/*
 * Loads status-effect icon prefabs from Resources by a name built from the effect, and caches each
 * one. Those prefabs feed an object pool and also supply icon sprites. A coroutine warms the pool
 * for a fixed set of effects. Other code reaches the manager through the static instance set in
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusEffectManager : MonoBehaviour {
    public GameObject statusEffectBar;

    private static StatusEffectManager _instance;
    public static StatusEffectManager instance {
        get { return _instance; }
    }

    // key = str in path, value = reference
    private Dictionary<Enemy.StatusEffect, GameObject> _iconLookup = new Dictionary<Enemy.StatusEffect, GameObject>();

    void Awake() {
        _instance = this;
    }

    public IEnumerator PoolUpgradeEffects() {
        CreateEffectPool(Enemy.StatusEffect.Bomb, 1);
        // Yields after each pool is created, so the eight pools are set up over successive frames
        // rather than all in one.
        yield return null;

        CreateEffectPool(Enemy.StatusEffect.Fast, 1);
        yield return null;

        CreateEffectPool(Enemy.StatusEffect.Healthy, 1);
        yield return null;

        CreateEffectPool(Enemy.StatusEffect.HealthBot, 1);
        yield return null;

        CreateEffectPool(Enemy.StatusEffect.Heavy, 1);
        yield return null;

        CreateEffectPool(Enemy.StatusEffect.Lightweight, 1);
        yield return null;

        CreateEffectPool(Enemy.StatusEffect.Treasure, 1);
        yield return null;

        CreateEffectPool(Enemy.StatusEffect.Rocket, 1);
        yield return null;
    }

    private bool DoesStatusEffectHaveIcon(Enemy.StatusEffect effect) {
        // Suck is the only effect with no icon, so GetIconById returns null for it without trying
        // a load.
        return effect != Enemy.StatusEffect.Suck;
    }

    public void CreateEffectPool(Enemy.StatusEffect statusEffect, int poolSize) {
        GameObject iconPrefab = GetIconPrefabById(statusEffect);
        ObjectPool.SetPoolSize(iconPrefab, poolSize);
    }

    private GameObject GetIconPrefabById(Enemy.StatusEffect statusEffect) {
        GameObject result;

        if (!_iconLookup.TryGetValue(statusEffect, out result)) {
            // For Fast, for example, the path is "StatusEffects/Icons/StatusEffectIconFast".
            result = Resources.Load<GameObject>("StatusEffects/Icons/StatusEffectIcon" + statusEffect);
            // The result is cached even when it is null, so a missing prefab is not loaded again
            // and keeps returning null.
            _iconLookup[statusEffect] = result;
        }

        return result;
    }

    public Sprite GetIconById(Enemy.StatusEffect statusEffect) {
        if (!DoesStatusEffectHaveIcon(statusEffect)) {
            return null;
        }

        GameObject iconPrefab = GetIconPrefabById(statusEffect);
        if (iconPrefab == null) {
            Debug.LogWarning("Status Effect icon missing: " + statusEffect);
            return null;
        }

        // Assumes every loaded icon prefab carries a StatusEffectIcon component.
        StatusEffectIcon iconInfo = iconPrefab.GetComponent<StatusEffectIcon>();
        return iconInfo.icon;
    }
}
