using System.Collections;
using UnityEngine;

/// <summary>
/// Beam the CarnaxJr fires with a power charge. It hits every enemy and enemy weapon it touches
/// once, with the beast's knockback and crit chance, and ends with its clip.
/// </summary>
public class GizmoCarnaxJrBeam : Gizmo
{
	/// <summary>
	/// Length of the beam's clip; the beam is recycled then even if the clip's end event is not
	/// heard.
	/// </summary>
	private const float Beam_Duration = 0.5f;

	private float _damage;
	private Beast _beast;

	/// <summary>
	/// Call after placing the beam.
	/// </summary>
	public void Init(float damage)
	{
		_damage = damage;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		_beast = GameManager.instance.activeBeastClass;
		StartCoroutine(EndRoutine());
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);
		if (_beast == null)
		{
			return;
		}

		enemy.TakeDamage(_damage, _beast.knockback, _beast.critChance, true, true, true, true, false,
			_beast.GetRandomHitClip(), _beast.GetCritClip());
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		base.InteractWithEnemyWeaponOnEnter(enemyWeapon);
		float critChance = _beast != null ? _beast.critChance : 0f;
		enemyWeapon.GetHit(_damage, critChance);
	}

	private IEnumerator EndRoutine()
	{
		yield return new WaitForSeconds(Beam_Duration);
		FrameEventEndOfTimeline();
	}
}
