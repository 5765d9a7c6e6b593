/*
 * Fireball weapon that, once spawned, flies toward the spawner the beast faces at 18 units per
 * second for at most 0.2 seconds, then reports the attack and recycles itself. A delayed destroy
 * on contact stops the flight. Its particle scaler tracks the map's scale, and the particle system
 * restarts on every enable.
 */
using UnityEngine;

public class BeastWeaponFireball : BeastWeapon 
{
	private const float Speed = 18f;
	private const float Distance = 3.6f;
	
	private float _elapsedTime;
	public ParticleSystem fireballParticleSystem;
	public ParticleScaler fireballParticleScaler;

	private bool _startFlying;
	private MapManager.Spawner _flyToward;

	public MapManager.Spawner flyToward { set { _flyToward = value; } }

	protected override void Awake()
	{
		base.Awake();
		fireballParticleScaler.SetObjectToTrackScale(MapManager.instance.gameObject);
		fireballParticleScaler.Update();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		fireballParticleScaler.Update();
		fireballParticleSystem.Stop();
		fireballParticleSystem.Play(true);
	}

	protected override void Update()
	{
		base.Update();
		if (_startFlying)
		{
			MoveTowardsCorner();
		}
	}

	private void MoveTowardsCorner()
	{
		_elapsedTime += Time.deltaTime;
		// At 18 units per second, 0.2 seconds caps the travel at about 3.6 units.
		if (_elapsedTime > 0.2f)
		{
			CompleteAttackIfNotCompleted();
			Recycle();
			return;
		}

		float step = Speed * Time.deltaTime;
		// The target is read again every frame.
		Vector3 target = MapManager.instance.GetSpawnLocalPosition(_flyToward);

		Vector2 currentPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
		Vector2 target2D = new Vector2(target.x, target.y);
		// MoveTowards never passes the target, so a fireball that arrives early waits at the
		// spawner until the timer ends.
		Vector2 newPosition = Vector2.MoveTowards(currentPosition, target2D, step);

		// Keeps the original z, so the draw depth doesn't change.
		transform.localPosition = new Vector3(newPosition.x, newPosition.y, transform.localPosition.z);
	}

	public override void CustomSpawnLogic()
	{
		base.CustomSpawnLogic();
		_flyToward = GameManager.instance.activeBeastClass.currentlyFacingSpawner;
		_elapsedTime = 0f;
		_startFlying = true;
	}

	protected override void CustomDelayedDestroyActions()
	{
		base.CustomDelayedDestroyActions();
		_startFlying = false;
	}
}
