using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads weapon prefabs from Resources once, caches them by type, spawns them through ObjectPool
/// and keeps track of every weapon it hands out so the clean-up routines can recycle what is still
/// out.
/// </summary>
public class WeaponManager : MonoBehaviour
{
	/// <summary>
	/// Each name is loaded as "Weapons/Beast/BeastWeapon" + name, so renaming a member means
	/// renaming its resource. The prefab carries the BeastWeapon class of the same name.
	/// </summary>
	public enum BeastWeaponType
	{
		Invisible = 0, //Melee hit box of most beasts
		Fireball = 1, //Salamancer
		Carnax = 2, //CarnaxJr beam
		BunnyBerserk = 3, //BionicBunny power
		FrogzardChomp = 4, //Frogzard power
	}

	/// <summary>
	/// Each name is loaded as "Weapons/Enemy/EnemyWeapon" + name, so renaming a member means
	/// renaming its resource. Every prefab carries an EnemyWeapon (StraightMissile and
	/// ReflectMissile an EnemyWeaponStraightMissile). Several enemies share a type, which is why the
	/// launch sounds are kept here and not on the enemies.
	/// </summary>
	public enum EnemyWeaponType
	{
		Melee = 0, //Short strike: Guard, Stutter, Heavy, Phase, Lance, Hatchling, Reanimator, ...
		Explosion = 1, //Blast on self destruct: Monkakazi, Bomb, BomberWeapon
		Projectile = 2, //Shot: Projectile, DropInProjectile, Manta, Spawn
		EnergyBlast = 3, //RobotFist
		StraightMissile = 4, //MissileShuttle and the final boss
		ReflectMissile = 5, //Final boss, can be batted back into it
		TrackingMissile = 6, //Rocket upgrade and the final boss
		Decoy = 7, //EnemyDecoy lightning from another lane
		FinalBossDecoy = 8, //Final boss on Insane
	}

	private const string Beast_Weapon_Path = "Weapons/Beast/BeastWeapon";
	private const string Enemy_Weapon_Path = "Weapons/Enemy/EnemyWeapon";

	/// <summary>
	/// Launch sound per enemy weapon, indexed by EnemyWeaponType. Missing or null entries play
	/// nothing.
	/// </summary>
	[Header("Enemy Weapon Sounds")]
	public List<AudioClip> enemyWeaponSounds;

	private Dictionary<BeastWeaponType, GameObject> _loadedBeastWeapons;
	private Dictionary<EnemyWeaponType, GameObject> _loadedEnemyWeapons;
	private HashSet<GameObject> _spawnedBeastWeapons;
	private HashSet<GameObject> _spawnedEnemyWeapons;

	private static WeaponManager _instance;
	public static WeaponManager instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
		_loadedBeastWeapons = new Dictionary<BeastWeaponType, GameObject>();
		_loadedEnemyWeapons = new Dictionary<EnemyWeaponType, GameObject>();
		_spawnedBeastWeapons = new HashSet<GameObject>();
		_spawnedEnemyWeapons = new HashSet<GameObject>();
	}

	#region Beast Weapons
	/// <summary>
	/// A missing resource is cached as null, so it is not loaded again before CleanUpBeastWeapons.
	/// </summary>
	public GameObject GetBeastWeaponPrefab(BeastWeaponType weaponType)
	{
		GameObject weaponPrefab;
		if (_loadedBeastWeapons.TryGetValue(weaponType, out weaponPrefab))
		{
			return weaponPrefab;
		}

		weaponPrefab = Resources.Load<GameObject>(Beast_Weapon_Path + weaponType);
		if (weaponPrefab == null)
		{
			Debug.LogError("Beast weapon prefab missing: " + Beast_Weapon_Path + weaponType);
		}
		_loadedBeastWeapons[weaponType] = weaponPrefab;
		return weaponPrefab;
	}

	public GameObject CreateBeastWeapon(BeastWeaponType weaponType)
	{
		GameObject weaponPrefab = GetBeastWeaponPrefab(weaponType);
		if (weaponPrefab == null)
		{
			return null;
		}

		GameObject weapon = ObjectPool.Spawn(weaponPrefab);
		if (weapon.tag != EpicConstants.ObjectTag.BeastWeapon.ToString())
		{
			Debug.LogWarning("Beast weapon was not tagged - Autotagging! " + weapon.name);
			weapon.tag = EpicConstants.ObjectTag.BeastWeapon.ToString();
		}
		weapon.transform.localScale = Vector3.one;
		_spawnedBeastWeapons.Add(weapon);
		return weapon;
	}

	/// <summary>
	/// Game over only: recycles the beast weapons still out, then destroys every beast weapon pool,
	/// one per frame, and forgets the loaded prefabs.
	/// </summary>
	public IEnumerator CleanUpBeastWeapons()
	{
		RecycleSpawned(_spawnedBeastWeapons);
		yield return null;

		foreach (GameObject weaponPrefab in _loadedBeastWeapons.Values)
		{
			if (weaponPrefab == null)
			{
				continue;
			}
			ObjectPool.DestroyAll(weaponPrefab);
			yield return null;
		}
		// Cleared after the loop, because changing the dictionary while enumerating it would throw.
		_loadedBeastWeapons.Clear();
	}
	#endregion

	#region Enemy Weapons
	public GameObject GetEnemyWeaponPrefab(EnemyWeaponType weaponType)
	{
		GameObject weaponPrefab;
		if (_loadedEnemyWeapons.TryGetValue(weaponType, out weaponPrefab))
		{
			return weaponPrefab;
		}

		weaponPrefab = Resources.Load<GameObject>(Enemy_Weapon_Path + weaponType);
		if (weaponPrefab == null)
		{
			Debug.LogError("Enemy weapon prefab missing: " + Enemy_Weapon_Path + weaponType);
		}
		_loadedEnemyWeapons[weaponType] = weaponPrefab;
		return weaponPrefab;
	}

	public void CreateEnemyWeaponPool(EnemyWeaponType weaponType, int poolSize)
	{
		GameObject weaponPrefab = GetEnemyWeaponPrefab(weaponType);
		if (weaponPrefab == null)
		{
			return;
		}
		ObjectPool.SetPoolSize(weaponPrefab, poolSize);
	}

	public GameObject CreateEnemyWeapon(EnemyWeaponType weaponType)
	{
		GameObject weaponPrefab = GetEnemyWeaponPrefab(weaponType);
		if (weaponPrefab == null)
		{
			return null;
		}

		GameObject weapon = ObjectPool.Spawn(weaponPrefab);
		// Beast weapons and gizmos find enemy weapons by this tag.
		if (weapon.tag != EpicConstants.ObjectTag.EnemyWeapon.ToString())
		{
			Debug.LogWarning("Enemy weapon was not tagged - Autotagging! " + weapon.name);
			weapon.tag = EpicConstants.ObjectTag.EnemyWeapon.ToString();
		}
		weapon.transform.localScale = Vector3.one;
		_spawnedEnemyWeapons.Add(weapon);
		return weapon;
	}

	public AudioClip GetEnemyWeaponSound(EnemyWeaponType weaponType)
	{
		int index = (int)weaponType;
		if (enemyWeaponSounds == null || index < 0 || index >= enemyWeaponSounds.Count)
		{
			return null;
		}
		return enemyWeaponSounds[index];
	}

	/// <summary>
	/// Recycles the enemy weapons still out. Between waves the pools stay for the next wave; on
	/// game over they are destroyed, one per frame, and the loaded prefabs are forgotten.
	/// </summary>
	public IEnumerator CleanUpEnemyWeapons(bool isGameOver)
	{
		RecycleSpawned(_spawnedEnemyWeapons);
		yield return null;

		if (!isGameOver)
		{
			yield break;
		}

		foreach (GameObject weaponPrefab in _loadedEnemyWeapons.Values)
		{
			if (weaponPrefab == null)
			{
				continue;
			}
			ObjectPool.DestroyAll(weaponPrefab);
			yield return null;
		}
		_loadedEnemyWeapons.Clear();
	}
	#endregion

	/// <summary>
	/// Weapons recycle themselves when they hit or end, so only the ones still active go back to
	/// the pool here. Destroyed ones compare equal to null and are skipped.
	/// </summary>
	private void RecycleSpawned(HashSet<GameObject> spawnedWeapons)
	{
		foreach (GameObject weapon in spawnedWeapons)
		{
			if (weapon != null && weapon.activeSelf)
			{
				ObjectPool.Recycle(weapon);
			}
		}
		spawnedWeapons.Clear();
	}
}
