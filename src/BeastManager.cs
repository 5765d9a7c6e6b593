/*
 * Loads beast battle prefabs, preview prefabs and skin sprites from Resources, builds battle
 * beasts with their skins and supporting pools, and releases cached assets again. The instance
 * registered in Awake owns two caches: preview prefabs by beast type, and skin sprite arrays by
 * type. PreloadBeastPreviews fills the preview cache and its object pools over several frames
 * while previewLoadProgress reports how far it has got. CreateBeastPreview then spawns from those
 * pools. DestroyBeastPreviews and DestroyBeastSkins empty the caches over several frames and ask
 * Unity to unload assets that are no longer referenced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeastManager : MonoBehaviour {
	public enum BeastType {
		None = 0,
		BioHazard = 1,
		Salamancer = 2,
		BionicBunny = 3,
		BabyYeti = 4,
		Kartherax = 5,
		ToxicMantis = 6,
		CarnaxJr = 7,
		Frogzard = 8,
	}

	/// <summary>
	/// Preview prefabs by type. Null load results are stored as well, so a missing prefab is not
	/// looked up again until the cache is cleared.
	/// </summary>
	private Dictionary<BeastType, GameObject> _loadedBeastPreviews;
	/// <summary>
	/// Skin sprite arrays kept so DestroyBeastSkins can unload them; only the first array loaded
	/// for each beast type is recorded.
	/// </summary>
	private Dictionary<BeastType, Object[]> _loadedBeastSkins;
	/// <summary>
	/// Counter written only by PreloadBeastPreviews and read by previewLoadProgress.
	/// </summary>
	private int _beastPreviewsLoaded = 0;

	public float previewLoadProgress
	{
		get
		{
			// The divisor counts every enum value including None, which PreloadBeastPreviews also
			// loads. With nine values, three loaded previews give 3/9, about 0.33, and a finished
			// preload gives exactly 1.
			return _beastPreviewsLoaded/(float)System.Enum.GetValues(typeof(BeastType)).Length;
		}
	}

	private static BeastManager _instance;
	public static BeastManager instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Both caches are created here, so any method that uses them needs Awake to have run first; a
	/// later instance's Awake replaces the static reference.
	/// </summary>
	void Awake() {
		_instance = this;

		_loadedBeastPreviews = new Dictionary<BeastType, GameObject>();
		_loadedBeastSkins = new Dictionary<BeastType, Object[]>();
	}

	/// <summary>
	/// Swaps each child renderer's sprite for the skin sprite with the same name, so skin sprite
	/// names must match the base sprite names. Renderers without a match keep their base sprite,
	/// and renderers with no sprite are logged and skipped.
	/// </summary>
	public void ApplySkinToBeast(GameObject beastObj, string skinName, BeastType beastType) {
		Sprite[] loadedSkinSprites = GetBeastSkinSprites(skinName, beastType);
		SpriteRenderer[] sprites = beastObj.GetComponentsInChildren<SpriteRenderer>();

		foreach(SpriteRenderer spriteRenderer in sprites) {
			if(spriteRenderer.sprite == null) {
				Debug.LogError("Found Beast SpriteRenderer without base sprite on: " + spriteRenderer.gameObject.name);
				continue;
			} 

			string spriteName = spriteRenderer.sprite.name;
			Sprite setSprite = System.Array.Find(loadedSkinSprites, (foundSprite) => {
				return foundSprite.name == spriteName;
			});

			if(setSprite) {
				spriteRenderer.sprite = setSprite;
			}
		}
	}

	public GameObject GetBeastPrefab(BeastType beastType) {
		// The path is built from the enum name, e.g. Kartherax loads Beasts/Battle/BeastKartherax;
		// Resources.Load returns null if nothing is found there.
		return Resources.Load<GameObject>("Beasts/Battle/Beast" + beastType.ToString());
	}

	public Sprite[] GetBeastSkinSprites(string beastSkin, BeastType beastType) {
		// Every sprite in the skin folder is loaded on each call; the cache below is not consulted
		// for the return value.
		Object[] skinSprites = Resources.LoadAll<Sprite>("Beasts/Skins/" + beastSkin);
		if(!_loadedBeastSkins.ContainsKey(beastType)) {
			_loadedBeastSkins.Add(beastType, skinSprites);
		}
		return (Sprite[])skinSprites;
	}

	public GameObject GetBeastPreviewPrefab(BeastType beastType) {
		if(_loadedBeastPreviews.ContainsKey(beastType)) {
			return _loadedBeastPreviews[beastType];
		}

		GameObject prefab = Resources.Load<GameObject>("Beasts/Preview/BeastPreview" + beastType);
		_loadedBeastPreviews[beastType] = prefab;

		return prefab;
	}

	/// <summary>
	/// Each call instantiates a fresh copy instead of pooling it, and a missing prefab returns
	/// null. The prefab is expected to carry a Beast component whose data and weapon type drive the
	/// skin and pool setup.
	/// </summary>
	public GameObject CreateBeast(BeastType beastType) {
		GameObject beastPrefab = GetBeastPrefab(beastType);

		if(beastPrefab != null) {
			// Clone instance from base prefab
			GameObject tempBeast = Instantiate(beastPrefab);

			// Set tag
			if(tempBeast.tag != EpicConstants.ObjectTag.Beast.ToString()) {
				Debug.LogWarning("New Beast was not tagged - Autotagging! " + tempBeast.name);
				tempBeast.tag = EpicConstants.ObjectTag.Beast.ToString();
			}

			// Set Transform
			tempBeast.transform.localScale = Vector3.one;

			// Apply Skin
			Beast beast = tempBeast.GetComponent<Beast>();
			// The string form of the skin value names the folder under Beasts/Skins.
			if(beast.beastData.skinMutation != null) {
				ApplySkinToBeast(tempBeast, beast.beastData.skinMutation.GetSkinValue().ToString(), beastType);
			}

			// Load weapons
			ObjectPool.CreatePool(WeaponManager.instance.GetBeastWeaponPrefab(beast.weaponType), 1);

			// Load specific gizmos
			switch(beastType) {
				// Each type prepares the pools its attacks spawn from; None and any unlisted value
				// add no extra pools.
				case BeastType.BioHazard:
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Shockwave, 1);
					break;
				case BeastType.Salamancer:
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.FireAura, 1);
					StatusEffectManager.instance.CreateEffectPool(Enemy.StatusEffect.Burning, 4);
					break;
				case BeastType.BionicBunny:
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.SteamBlast, 1);
					break;
				case BeastType.BabyYeti:
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.YetiIce, 1);
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.FrozenIce, 4);
					ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.IceExplosion, 1);
					StatusEffectManager.instance.CreateEffectPool(Enemy.StatusEffect.Freeze, 4);
					break;
				case BeastType.Kartherax:
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Vortex, 1);
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.VortexBlast, 1);
					StatusEffectManager.instance.CreateEffectPool(Enemy.StatusEffect.Suck, 4);
					break;
				case BeastType.ToxicMantis:
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.ToxicMantisBlast, 1);
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.ToxicMantisSpawn, 4);
					break;
				case BeastType.CarnaxJr:
					ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.IceHit, 4);
					ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.GoldHit, 4);
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.CarnaxJrAura, 1);
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.CarnaxJrBeam, 4);
					StatusEffectManager.instance.CreateEffectPool(Enemy.StatusEffect.Stasis, 4);
					break;
				case BeastType.Frogzard:
					GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.FrogzardQuake, 1);
					break;
			}

			// Return the Beast-prefab instance
			return tempBeast;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Coroutine: it resets the counter, then each frame loads one preview prefab, pools one
	/// instance of it and bumps the counter. Run it to completion with StartCoroutine before
	/// spawning previews.
	/// </summary>
	public IEnumerator PreloadBeastPreviews() {
		System.Array beastTypes = System.Enum.GetValues(typeof(BeastType));
		_beastPreviewsLoaded = 0;

		foreach(BeastType beastType in beastTypes) {
			ObjectPool.CreatePool(GetBeastPreviewPrefab(beastType), 1);
			_beastPreviewsLoaded++;
			yield return null;
		}
	}

	public GameObject CreateBeastPreview(BeastType beastType) {
		GameObject prefab = GetBeastPreviewPrefab(beastType);

		if(prefab != null) {
			// Spawns from the pool that PreloadBeastPreviews created for this prefab.
			GameObject tempBeast = ObjectPool.Spawn(prefab);
			tempBeast.transform.localScale = Vector3.one;

			return tempBeast;
		}

		return null;
	}

	/// <summary>
	/// Destroys pooled instances one prefab per frame, then clears the cache so later requests
	/// reload from Resources. UnloadUnusedAssets runs only after the cache drops its prefab
	/// references.
	/// </summary>
	public IEnumerator DestroyBeastPreviews() {
		if(_loadedBeastPreviews == null) {
			yield break;
		}

		foreach(GameObject beastPreviewPrefab in _loadedBeastPreviews.Values) {
			if(beastPreviewPrefab == null) {
				continue;
			}

			ObjectPool.DestroyAll(beastPreviewPrefab);

			yield return null;
		}

		_loadedBeastPreviews.Clear();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Unloads one recorded sprite array per frame, then forgets the arrays so a later skin load
	/// records fresh ones.
	/// </summary>
	public IEnumerator DestroyBeastSkins() {
		if(_loadedBeastSkins == null) {
			yield break;
		}

		foreach(Object[] skinSpriteList in _loadedBeastSkins.Values) {
			if(skinSpriteList == null) {
				continue;
			}

			foreach(Object skinSprite in skinSpriteList) {
				Resources.UnloadAsset(skinSprite);
			}

			yield return null;
		}

		_loadedBeastSkins.Clear();
		Resources.UnloadUnusedAssets();
	}

}
