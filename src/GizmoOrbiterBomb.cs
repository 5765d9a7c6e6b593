/*
 * Bomb that circles the creature at a fixed radius and is used up on its first hit. Touching an
 * enemy deals explosive damage that can crit, then returns the bomb to the pool. Enemy weapons use
 * up the bomb only if they are flagged to break on weapon contact.
 */
using UnityEngine;

public class GizmoOrbiterBomb : Gizmo
{
	private const float Move_Speed = 12f;
	private const float Orbit_Distance = 8f;
	private const float Knockback = 1.5f;
	private const bool Counter_Clockwise = true;

	private Animator _animator;

	public GizmoOrbiterBomb()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		_animator = GetComponent<Animator>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Set again on every enable, so a reused instance keeps this flag.
		doesDestroySelfOnSpecial = true;
	}

	protected override void Update()
	{
		// There is no base.Update call, so each frame only moves the bomb along its orbit.
		bool isMoving;
		gameObject.RotateAroundBeast(Move_Speed, Counter_Clockwise, Orbit_Distance, false, false, out isMoving);
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);

		_animator.SetTrigger("Fire");
		var critChance = GameManager.instance.activeBeastClass.critChance;

		enemy.TakeDamage(GetDamage(), Knockback, critChance, true, false, true, true, false, AudioManager.instance.explodeClip, AudioManager.instance.explodeClip);
		ParticleManager.instance.CreateParticleOnObject(ParticleManager.ParticleType.BombExplode, gameObject, MapManager.MapLoader.High);

		ObjectPool.Recycle(gameObject);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		if(enemyWeapon.destroyOnWeaponCollide)
		{
			enemyWeapon.GetHit(GetDamage());
			ObjectPool.Recycle(gameObject);
		}
	}

	private float GetDamage()
	{
		var beast = GameManager.instance.activeBeastClass;

		// Damage is this bomb's mutation total plus the orbiter mastery bonus, for example 30 + 10
		// = 40.
		var damage = beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterBombDamage);
		damage += beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterMasteryDamage);

		return damage;
	}
}
