/*
 * Orbiter that circles counter-clockwise at 7 units, with a speed that grows with the creature's
 * combo count. It damages each enemy and enemy weapon it touches without being used up, and it
 * stops moving while no creature is active.
 */
using UnityEngine;

public class GizmoOrbiterSpeed : Gizmo
{
	private const float Base_Move_Speed = 5f;
	private const float Move_Speed_Per_Combo = 0.75f;
	private const float Max_Move_Speed = 25f;
	private const float Orbit_Distance = 7f;
	private const bool Counter_Clockwise = true;
	private const float Knockback = 0.1f;

	private Animator _animator;

	public GizmoOrbiterSpeed()
	{
		
	}

	protected override void Awake()
	{
		base.Awake();

		_animator = gameObject.GetComponent<Animator>();
	}
		
	protected override void Update()
	{
		// This check runs every frame, so the orbiter only pauses while no creature is active.
		if(GameManager.instance.activeBeastClass == null)
			return;

		// Speed is 5 plus 0.75 per combo, kept within 5..25. Combo 10 gives 12.5; combo 27 gives
		// 25.25, which is clamped to 25.
		var move = Base_Move_Speed + (GameManager.instance.activeBeastClass.comboCount * Move_Speed_Per_Combo);
		move = Mathf.Clamp(move, Base_Move_Speed, Max_Move_Speed);

		bool isMoving;
		gameObject.RotateAroundBeast(move, Counter_Clockwise, Orbit_Distance, false, false, out isMoving);
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);

		_animator.SetTrigger("Fire");

		enemy.TakeDamage(GetDamage(), Knockback, 0f, true, false, true, true, false, 
			AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(GetDamage());
	}

	private float GetDamage()
	{
		var beast = GameManager.instance.activeBeastClass;
		
		var damage = beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterSpeedDamage);
		damage += beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterMasteryDamage);

		return damage;
	}
}
