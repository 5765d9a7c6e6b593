using System.Collections;
using UnityEngine;

/// <summary>
/// Attack object an enemy sends at the beast, on every enemy weapon prefab. It travels toward the
/// beast, and touching the beast hurts it the way the enemy that fired it would. Beast weapons and
/// gizmos hit it through GetHit: it is then destroyed, reflected back, or worn down, as its flags
/// say.
/// </summary>
public class EnemyWeapon : MonoBehaviour
{
	private const float Spawn_Invincibility_Time = 0.25f;
	private const float Contact_Distance = 0.05f;
	private const float Min_Reflect_Speed = 15f;
	private const float Reflect_Knockback = 1.5f;
	private const float Reflect_Escape_Distance = 20f;

	public delegate void EnemyWeaponEvent();
	/// <summary>
	/// Raised when the beast's side destroys an enemy weapon, not when the weapon ends by itself.
	/// </summary>
	public static EnemyWeaponEvent onDestroyProjectile;

	/// <summary>
	/// Units per second toward the beast. 0 leaves the weapon where it was spawned.
	/// </summary>
	[Header("Movement")]
	public float moveSpeed = 12f;
	/// <summary>
	/// Degrees per second the weapon circles the beast while closing in, e.g. tracking missiles.
	/// 0 flies straight in.
	/// </summary>
	public float orbitDegreesPerSecond = 0f;
	/// <summary>
	/// Seconds before the weapon recycles itself. 0 keeps it until it hits or is hit.
	/// </summary>
	public float lifetime = 0f;

	[Header("Collision")]
	public bool destroyOnWeaponCollide;
	public bool reflectOnWeaponCollide;
	/// <summary>
	/// Damage the weapon can take before it breaks when neither flag is set. 0 cannot be broken.
	/// </summary>
	public float maxHealth = 0f;
	/// <summary>
	/// A reflected weapon hurts enemies with the damage of the hit that reflected it, times this.
	/// </summary>
	public float reflectDamageMultiplier = 2f;
	public ParticleManager.ParticleType destroyParticleType;

	[HideInInspector]
	public bool isCounterClockwise;

	private Collider2D _collider;
	private GameObject _enemyObject;
	private Enemy _enemy;
	private int _attackDamage;
	private bool _isLaunched;
	private bool _isReflected;
	private bool _isDone;
	private float _health;
	private float _reflectDamage;
	private float _elapsedTime;

	protected Vector2 laneOffset { get; private set; }

	protected virtual void Awake()
	{
		_collider = GetComponent<Collider2D>();
	}

	/// <summary>
	/// Pooled weapons are re-enabled rather than recreated, so every per-shot value is reset here.
	/// </summary>
	protected virtual void OnEnable()
	{
		_isLaunched = false;
		_isReflected = false;
		_isDone = false;
		_health = maxHealth;
		_reflectDamage = 0f;
		_elapsedTime = 0f;
		isCounterClockwise = false;
		// A weapon recycled during its spawn invincibility would otherwise come back untouchable.
		if (_collider != null)
		{
			_collider.enabled = true;
		}
	}

	public void LinkEnemy(GameObject enemy)
	{
		_enemyObject = enemy;
		_enemy = enemy.GetComponent<Enemy>();
		// Kept so the hit still lands with the right damage if the enemy dies while this flies.
		_attackDamage = _enemy.attackDamage;
		laneOffset = _enemy.laneOffset;
	}

	/// <summary>
	/// Runs once the weapon is placed and fired; it only travels after this.
	/// </summary>
	public virtual void CustomSpawnLogic()
	{
		_isLaunched = true;
		_elapsedTime = 0f;
	}

	public void StartSpawnInvincibility()
	{
		StartCoroutine(StartSpawnInvincibilityRoutine());
	}

	private IEnumerator StartSpawnInvincibilityRoutine()
	{
		if (_collider == null)
		{
			yield break;
		}
		// With the collider off nothing can hit the weapon right after it spawns, e.g. the attack
		// that killed the enemy which fired it.
		_collider.enabled = false;
		yield return new WaitForSeconds(Spawn_Invincibility_Time);
		_collider.enabled = true;
	}

	protected virtual void Update()
	{
		if (!_isLaunched || _isDone)
		{
			return;
		}

		if (lifetime > 0f)
		{
			_elapsedTime += Time.deltaTime;
			if (_elapsedTime >= lifetime)
			{
				Recycle();
				return;
			}
		}

		if (_isReflected)
		{
			MoveReflected();
		}
		else
		{
			MoveTowardsBeast();
		}
	}

	/// <summary>
	/// Homes in on the beast, circling it first when orbitDegreesPerSecond is set. Reaching the
	/// beast is contact.
	/// </summary>
	protected virtual void MoveTowardsBeast()
	{
		if (moveSpeed <= 0f)
		{
			return;
		}

		Vector2 beastPosition = MapManager.instance.beastLocalPosition;
		Vector2 position = transform.localPosition;
		Vector2 newPosition;
		if (orbitDegreesPerSecond > 0f)
		{
			// Spiral: turn around the beast and close in at half speed, so the weapon circles
			// before it lands.
			Vector2 offset = position - beastPosition;
			float direction = isCounterClockwise ? 1f : -1f;
			float angle = orbitDegreesPerSecond * direction * Time.deltaTime * Mathf.Deg2Rad;
			float cos = Mathf.Cos(angle);
			float sin = Mathf.Sin(angle);
			Vector2 rotated = new Vector2(offset.x * cos - offset.y * sin, offset.x * sin + offset.y * cos);
			float radius = Mathf.Max(0f, offset.magnitude - moveSpeed * 0.5f * Time.deltaTime);
			newPosition = beastPosition + rotated.normalized * radius;
		}
		else
		{
			newPosition = Vector2.MoveTowards(position, beastPosition, moveSpeed * Time.deltaTime);
		}
		transform.localPosition = new Vector3(newPosition.x, newPosition.y, transform.localPosition.z);

		if (Vector2.Distance(newPosition, beastPosition) <= Contact_Distance)
		{
			HitBeast();
		}
	}

	/// <summary>
	/// A reflected weapon returns to the enemy that fired it while that one lives, otherwise it
	/// flies away from the beast until it leaves the map.
	/// </summary>
	private void MoveReflected()
	{
		float speed = Mathf.Max(moveSpeed, Min_Reflect_Speed);
		Vector2 position = transform.localPosition;
		Vector2 newPosition;

		if (IsEnemyAlive())
		{
			Vector2 enemyPosition = _enemyObject.transform.localPosition;
			newPosition = Vector2.MoveTowards(position, enemyPosition, speed * Time.deltaTime);
			transform.localPosition = new Vector3(newPosition.x, newPosition.y, transform.localPosition.z);
			if (Vector2.Distance(newPosition, enemyPosition) <= Contact_Distance)
			{
				HitEnemyWhenReflected(_enemy);
			}
			return;
		}

		Vector2 beastPosition = MapManager.instance.beastLocalPosition;
		Vector2 away = (position - beastPosition).normalized;
		if (away == Vector2.zero)
		{
			away = Vector2.up;
		}
		newPosition = position + away * speed * Time.deltaTime;
		transform.localPosition = new Vector3(newPosition.x, newPosition.y, transform.localPosition.z);
		if (Vector2.Distance(newPosition, beastPosition) >= Reflect_Escape_Distance)
		{
			Recycle();
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (_isDone)
		{
			return;
		}

		if (!_isReflected && other.gameObject.CompareTag(EpicConstants.ObjectTag.Beast.ToString()))
		{
			HitBeast();
		}
		else if (_isReflected && other.gameObject.CompareTag(EpicConstants.ObjectTag.Enemy.ToString()))
		{
			Enemy enemy = other.gameObject.GetComponent<Enemy>();
			if (enemy != null && enemy.health > 0f)
			{
				HitEnemyWhenReflected(enemy);
			}
		}
	}

	/// <summary>
	/// Hurts the beast through the enemy that fired the weapon, as Enemy.HitBeast does, or with the
	/// damage kept at link time when that enemy is gone.
	/// </summary>
	protected void HitBeast()
	{
		Beast beast = GameManager.instance.activeBeastClass;
		if (beast == null)
		{
			Recycle();
			return;
		}

		_isDone = true;
		if (IsEnemyAlive())
		{
			_enemy.HitBeast(beast);
		}
		else
		{
			beast.ApplyDamage(_attackDamage);
		}
		Recycle();
	}

	public void GetHit(float damage)
	{
		GetHit(damage, 0f);
	}

	/// <summary>
	/// Reflect wins over destroy when both flags are set. A weapon with neither flag takes the
	/// damage and only breaks once maxHealth is used up.
	/// </summary>
	public void GetHit(float damage, float critChanceWholeNumber)
	{
		if (_isReflected || _isDone || !gameObject.activeInHierarchy)
		{
			return;
		}

		Beast beast = GameManager.instance.activeBeastClass;
		if (beast != null && damage > 0f && EpicRandom.Range(1f, 100f) <= critChanceWholeNumber)
		{
			damage = Mathf.Floor(damage * beast.critPower);
		}
		AudioManager.instance.PlaySound(AudioManager.instance.genericWeaponHitClip, 0.6f, 0.9f, 0.75f, 1.1f);

		if (reflectOnWeaponCollide)
		{
			Reflect(damage);
		}
		else if (destroyOnWeaponCollide)
		{
			DestroyWeapon();
		}
		else if (maxHealth > 0f)
		{
			_health -= damage;
			if (_health <= 0f)
			{
				DestroyWeapon();
			}
		}
	}

	private void Reflect(float damage)
	{
		_isReflected = true;
		_reflectDamage = damage * reflectDamageMultiplier;
		gameObject.FaceAwayFromBeast();
		AudioManager.instance.PlaySound(AudioManager.instance.missileClip);
	}

	private void HitEnemyWhenReflected(Enemy enemy)
	{
		_isDone = true;
		Beast beast = GameManager.instance.activeBeastClass;
		float critChance = beast != null ? beast.critChance : 0f;
		enemy.TakeDamage(_reflectDamage, Reflect_Knockback, critChance, true, true, true, true, false,
			AudioManager.instance.explodeClip, AudioManager.instance.explodeClip);
		CustomReflectedHitLogic(enemy);

		if (destroyParticleType != ParticleManager.ParticleType.None)
		{
			ParticleManager.instance.CreateParticleOnObject(destroyParticleType, gameObject, MapManager.MapLoader.High);
		}
		Recycle();
	}

	/// <summary>
	/// Hook for weapon types that report what their reflection hit.
	/// </summary>
	protected virtual void CustomReflectedHitLogic(Enemy enemy)
	{
	}

	private void DestroyWeapon()
	{
		_isDone = true;
		if (destroyParticleType != ParticleManager.ParticleType.None)
		{
			ParticleManager.instance.CreateParticleOnObject(destroyParticleType, gameObject, MapManager.MapLoader.High);
		}
		if (onDestroyProjectile != null)
		{
			onDestroyProjectile();
		}
		Recycle();
	}

	private bool IsEnemyAlive()
	{
		return _enemyObject != null && _enemyObject.activeInHierarchy && _enemy != null && _enemy.health > 0f;
	}

	protected void Recycle()
	{
		_isDone = true;
		if (gameObject.activeSelf)
		{
			ObjectPool.Recycle(gameObject);
		}
	}
}
