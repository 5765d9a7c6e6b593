/*
 * Bouncer that zig-zags between map walls instead of orbiting. On enable it jumps to one of four
 * fixed start points and heads for a random point on a wall; each arrival picks a point on the
 * next wall and reverses its spin. Its first enemy touch deals explosive damage and returns it to
 * the pool, and enemy weapons flagged to break on contact do the same.
 */
using UnityEngine;

public class GizmoOrbiterBouncer : Gizmo
{
	private const float Move_Speed = 12f;
	private const float Knockback = 1f;
	private const float Rotation_Degrees_Per_Second = 180f;
	private const float Corner_Buffer_Percent = 0.9f;
	
	private Animator _animator;
	private Vector2 _moveTo;
	private MapManager.Wall _currentWall;
	private bool _isCounterClockwise;

	public GizmoOrbiterBouncer()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		_animator = GetComponent<Animator>();
		// Set only in Awake, which runs once per instance, so a pooled bouncer carries on from its
		// last wall instead of picking a new random one.
		_currentWall = MapManager.Wall.None;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// The target is chosen before the start point is set; this is fine because
		// GetNewWallPosition does not use the current position.
		_moveTo = GetNewWallPosition();
		transform.localPosition = GetRandomStartingPosition();
		_isCounterClockwise = false;
	}

	protected override void Update()
	{
		base.Update();

		var moveAmount = _isCounterClockwise ? Rotation_Degrees_Per_Second : -Rotation_Degrees_Per_Second;
		transform.Rotate(0, 0, moveAmount * Time.deltaTime);

		gameObject.MoveTowardsPosition(_moveTo, Vector2.zero, Move_Speed);

		// On reaching the wall point, the bouncer aims at the next wall and flips its spin
		// direction.
		if((Vector2)transform.localPosition == _moveTo)
		{
			_moveTo = GetNewWallPosition();
			_isCounterClockwise = !_isCounterClockwise;
		}
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);

		_animator.SetTrigger("Fire");

		enemy.TakeDamage(GetDamage(), Knockback, 0f, true, true, true, true, false, AudioManager.instance.explodeClip, AudioManager.instance.explodeClip);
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

		var damage = beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterBouncerDamage);
		damage += beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterMasteryDamage);

		return damage;
	}

	private Vector2 GetRandomStartingPosition()
	{
		switch (EpicRandom.Range(1, 4))
		{
			case 1:
				return new Vector2(-5f, 0f);
			case 2:
				return new Vector2(5f, 0f);
			case 3:
				return new Vector2(0f, -5f);
			case 4:
				return new Vector2(0f, 5f);
		}

		return new Vector2(0f, 5f);
	}

	private Vector2 GetNewWallPosition()
	{
		if(_currentWall == MapManager.Wall.None)
		{
			_currentWall = EpicRandom.GetRandomEnum<MapManager.Wall>(1, 4);
		}
		else
		{
			_currentWall = MapManager.instance.GetNextWall(_currentWall);
		}

		// The point starts on the wall boundary, then its coordinate along the wall is randomized
		// within 90% of the half-extent. For example, a visible width of 20 gives x in -9..9,
		// which keeps it off the corners.
		var position = MapManager.instance.GetWallBoundary(_currentWall);

		switch(_currentWall)
		{
			case MapManager.Wall.Top:
			case MapManager.Wall.Bottom:
				var xPosition = (MapManager.instance.visibleMapWidth / 2f) * Corner_Buffer_Percent;
				position.x = EpicRandom.Range(-xPosition, xPosition);
				break;

			case MapManager.Wall.Right:
			case MapManager.Wall.Left:
				var yPosition = (MapManager.instance.visibleMapHeight / 2f) * Corner_Buffer_Percent;
				position.y = EpicRandom.Range(-yPosition, yPosition);
				break;
		}

		return position;
	}
}
