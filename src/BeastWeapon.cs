/*
 * Base class for weapons of the active beast. Each enable resets the hit state. Trigger contact
 * with enemies or enemy weapons deals damage. The first qualifying hit, or else the
 * end-of-timeline frame event, reports the attack result to the beast once per enable. Contact can
 * also recycle the weapon, either at once or after a delay, with an optional particle. Damage and
 * stats always come from GameManager's active beast rather than a stored owner.
 */
using System.Collections;
using UnityEngine;

public abstract class BeastWeapon : MonoBehaviour 
{
	public bool destroyOnContact;
	public float destroyDelay;
	public ParticleManager.ParticleType destroyParticleType;

	protected bool _attackComplete;

	/// <summary>
	/// Read at each hit, so current mutations count. Example: beast damage 10 plus a mutation total
	/// of 5 gives 15.
	/// </summary>
	public float weaponDamage
	{
		get
		{
			Beast beast = GameManager.instance.activeBeastClass;
			return beast.damage + beast.GetTotalMutationValue(Mutation.BehaviorType.IncreaseWeaponDamage);
		}
	}

	protected bool didWeaponHit { get; private set; }
	protected bool isFirstEnemyHit { get; private set; }
	
	protected virtual void Awake()
	{
		// destroyDelay is only read inside MakeContact's destroyOnContact branch.
		if (!destroyOnContact && destroyDelay > 0.0f)
		{
			Debug.LogWarning("Destroy Delay will be ignored on BeastWeapon: " + name);
		}
	}

	protected virtual void Update()
	{
	}

	protected virtual void LateUpdate()
	{
	}

	protected virtual void OnEnable()
	{
		// Weapons are returned to ObjectPool and reused, so the hit flags reset on every enable.
		didWeaponHit = false;
		isFirstEnemyHit = true;
		_attackComplete = false;
	}

	public void FrameEventEndOfTimeline()
	{
		// Reports a miss if nothing hit before the animation ended, then returns the weapon to the
		// pool.
		CompleteAttackIfNotCompleted();
		Recycle();
	}

	protected virtual void CompleteAttackIfNotCompleted()
	{
		// This flag limits the beast to one completion report per enable, whether it comes from
		// contact or the timeline end.
		if (!_attackComplete)
		{
			_attackComplete = true;
			GameManager.instance.activeBeastClass.CompleteAttack(didWeaponHit);
		}
	}

	protected void Recycle()
	{
		ObjectPool.Recycle(gameObject);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag(EpicConstants.ObjectTag.Enemy.ToString()))
		{
			Enemy enemy = other.gameObject.GetComponent<Enemy>();
			InteractWithEnemy(enemy);
		}
		else if (other.gameObject.CompareTag((EpicConstants.ObjectTag.EnemyWeapon).ToString()))
		{
			EnemyWeapon enemyWeapon = other.gameObject.GetComponent<EnemyWeapon>();
			InteractWithEnemyWeapon(enemyWeapon);
		}
	}

	public virtual void CustomSpawnLogic()
	{
	}

	protected virtual void InteractWithEnemy(Enemy enemy)
	{
		if (enemy == null)
		{
			return;
		}

		Beast pandora = GameManager.instance.activeBeastClass;
		if (pandora == null)
		{
			return;
		}
		
		MakeContact();

		// The max-HP blast fires only on the first enemy this weapon touches, and only while the
		// beast is at full health and has the mutation.
		if (pandora.health >= pandora.maxHealth && isFirstEnemyHit && pandora.GetTotalMutationValue(Mutation.BehaviorType.MaxHpBlastDamage) > 0.0f)
		{
			// Subtracting the lane offset spawns the blast at the enemy's base lane position.
			Vector2 localPosition = enemy.transform.localPosition - (Vector3)enemy.laneOffset;
			pandora.SpawnMaxHpBlast(localPosition);
		}

		enemy.TakeDamage(weaponDamage, pandora.knockback, pandora.critChance, true, true, true, true, false, pandora.GetRandomHitClip(), pandora.GetCritClip());

		// The knockback particle shows only on enemies that survived the hit.
		if (enemy.health > 0.0f && pandora.GetTotalMutationValue(Mutation.BehaviorType.KnockbackPercent) > 0.0f)
		{
			ParticleManager.instance.CreateParticle(ParticleManager.ParticleType.KnockbackExplosion, enemy.transform.localPosition, 0f, MapManager.MapLoader.High);
		}
			
		isFirstEnemyHit = false;
	}

	protected virtual void InteractWithEnemyWeapon(EnemyWeapon enemyWeapon)
	{
		if (enemyWeapon == null)
		{
			return;
		}

		bool destroyOn = enemyWeapon.destroyOnWeaponCollide;
		bool reflectOn = enemyWeapon.reflectOnWeaponCollide;

		Beast pandora = GameManager.instance.activeBeastClass;
		enemyWeapon.GetHit(weaponDamage, pandora.critChance);

		// Only enemy weapons that are destroyed or reflected count as a hit; others take damage
		// without ending the attack.
		if (destroyOn || reflectOn)
		{
			MakeContact();
		}
	}

	protected virtual void CustomDelayedDestroyActions()
	{
		StartCoroutine(DestroyDelayRoutine());
	}

	protected virtual void MakeContact()
	{
		didWeaponHit = true;
		// The report runs before any recycling, so the beast learns of the hit first.
		CompleteAttackIfNotCompleted();
		
		if (destroyOnContact)
		{
			if (destroyParticleType != ParticleManager.ParticleType.None)
			{
				ParticleManager.instance.CreateParticleOnObject(destroyParticleType, gameObject, MapManager.MapLoader.High);
			}
			
			if (destroyDelay > 0.0f)
			{
				CustomDelayedDestroyActions();
			}
			else
			{ 
				Recycle();
			}
		}
	}

	private IEnumerator DestroyDelayRoutine()
	{
		yield return new EpicUtils.WaitForRealSeconds(destroyDelay);
		Recycle();
	}
}
