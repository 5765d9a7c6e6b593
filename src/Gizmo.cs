using UnityEngine;

/// <summary>
/// Base for the effects the beast and its mutations place on the map. It routes trigger contacts
/// with enemies and enemy weapons to the InteractWith* hooks that each gizmo overrides, and returns
/// itself to the pool at the end of its clip.
/// </summary>
public class Gizmo : MonoBehaviour
{
	/// <summary>
	/// Set by gizmos that a beast power spawns (e.g. bomb orbiters): the next power use recycles
	/// them, so a new set replaces the old one. Reset on every enable.
	/// </summary>
	[HideInInspector]
	public bool doesDestroySelfOnSpecial;

	protected virtual void Awake()
	{
	}

	protected virtual void OnEnable()
	{
		doesDestroySelfOnSpecial = false;
		Beast.onBeastPower += HandleEvent_BeastPower;
	}

	protected virtual void OnDisable()
	{
		Beast.onBeastPower -= HandleEvent_BeastPower;
	}

	protected virtual void Update()
	{
	}

	protected virtual void FixedUpdate()
	{
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag(EpicConstants.ObjectTag.Enemy.ToString()))
		{
			Enemy enemy = other.gameObject.GetComponent<Enemy>();
			// Enemies already at zero health (e.g. playing a death state) are not hit again.
			if (enemy != null && enemy.health > 0f)
			{
				InteractWithEnemyOnEnter(enemy);
			}
		}
		else if (other.gameObject.CompareTag(EpicConstants.ObjectTag.EnemyWeapon.ToString()))
		{
			EnemyWeapon enemyWeapon = other.gameObject.GetComponent<EnemyWeapon>();
			if (enemyWeapon != null)
			{
				InteractWithEnemyWeaponOnEnter(enemyWeapon);
			}
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.CompareTag(EpicConstants.ObjectTag.Enemy.ToString()))
		{
			Enemy enemy = other.gameObject.GetComponent<Enemy>();
			if (enemy != null && enemy.health > 0f)
			{
				InteractWithEnemyOnStay(enemy);
			}
		}
	}

	/// <summary>
	/// Called once when an enemy starts touching the gizmo.
	/// </summary>
	protected virtual void InteractWithEnemyOnEnter(Enemy enemy)
	{
	}

	/// <summary>
	/// Called every physics step while an enemy keeps touching the gizmo.
	/// </summary>
	protected virtual void InteractWithEnemyOnStay(Enemy enemy)
	{
	}

	protected virtual void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
	}

	/// <summary>
	/// Animation event at the end of the gizmo's clip; also called from code when a gizmo is done.
	/// A gizmo that is already back in the pool is left alone.
	/// </summary>
	public void FrameEventEndOfTimeline()
	{
		if (gameObject.activeSelf)
		{
			ObjectPool.Recycle(gameObject);
		}
	}

	private void HandleEvent_BeastPower()
	{
		if (doesDestroySelfOnSpecial)
		{
			ObjectPool.Recycle(gameObject);
		}
	}
}
