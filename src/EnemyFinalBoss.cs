using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wave-9 boss. It hovers in its lane out of reach and fires missile barrages: straight ones,
/// tracking ones that circle the beast, and a reflect missile the beast can bat back into it. After
/// each barrage it charges in for a strike, which is the beast's chance to hit it, drops a bomb and
/// pulls back. Every second barrage calls reinforcements. Below half health the barrages grow and
/// come faster; on Insane decoys strike from other lanes too. Its reinforcements blow up when it
/// falls.
/// </summary>
public class EnemyFinalBoss : Enemy
{
	private const float Hover_Distance = 9f;
	private const float Retreat_Speed_Multiplier = 1.5f;
	private const float Shot_Delay = 0.6f;
	private const float Enraged_Shot_Delay = 0.4f;
	private const float Enraged_Health_Percent = 0.5f;
	private const int Barrage_Shots = 3;
	private const int Enraged_Barrage_Shots = 4;
	private const float Missile_Jitter = 0.6f;
	private const int Reinforcements_Per_Call = 2;
	private const int Choppers_Per_Call = 2;

	[Header("Boss Weapons")]
	public WeaponManager.EnemyWeaponType straightMissileType = WeaponManager.EnemyWeaponType.StraightMissile;
	public WeaponManager.EnemyWeaponType reflectMissileType = WeaponManager.EnemyWeaponType.ReflectMissile;
	public WeaponManager.EnemyWeaponType trackingMissileType = WeaponManager.EnemyWeaponType.TrackingMissile;

	private enum BossPhase
	{
		Approach,
		Barrage,
		Charge,
		Retreat
	}

	private BossPhase _phase;
	private Vector2 _hoverPoint;
	private int _shotsLeft;
	private int _shotIndex;
	private float _shotTimer;
	private int _barrageCount;
	private List<Enemy> _reinforcements = new List<Enemy>();

	private bool isEnraged
	{
		get { return health <= maxHealth * Enraged_Health_Percent; }
	}

	protected override void InitStats()
	{
		maxHealth = 7500f;
		moveSpeed = 4.5f;
		attackDelay = 0.5f;
		attackRate = 1f;
		attackRange = 3.25f;
		attackDamage = 1;
		scrapValue = 2500;
		knockbackMultiplier = 0f;
		knockbackStun = 0f;
		doesIgnoreOffset = true;
		startDepth = Depth.AirHighest;
		_statusImmunities = new List<StatusEffect>() { StatusEffect.Suck, StatusEffect.Freeze, StatusEffect.Stun, StatusEffect.Stasis,
			StatusEffect.Lightweight, StatusEffect.Heavy };
	}

	public override void DoSpawnActions()
	{
		base.DoSpawnActions();
		AudioManager.instance.PlayBossMusic();
		PopupUIManager.instance.CreateBossPopup();

		_phase = BossPhase.Approach;
		// Fixed at spawn: the boss keeps to the lane it came in on.
		_hoverPoint = gameObject.GetPointAtDistanceFromBeast(Hover_Distance, laneOffset);
		_barrageCount = 0;
		_reinforcements.Clear();
	}

	protected override void Move()
	{
		switch (_phase)
		{
			case BossPhase.Approach:
			case BossPhase.Retreat:
				float speed = _phase == BossPhase.Retreat ? moveSpeed * Retreat_Speed_Multiplier : moveSpeed;
				gameObject.MoveTowardsPosition(_hoverPoint, Vector2.zero, speed);
				if ((Vector2)transform.localPosition == _hoverPoint)
				{
					StartBarrage();
				}
				break;

			case BossPhase.Barrage:
				_shotTimer -= Time.deltaTime;
				if (_shotTimer <= 0f)
				{
					FireNextShot();
					_shotTimer = isEnraged ? Enraged_Shot_Delay : Shot_Delay;
					if (_shotsLeft <= 0)
					{
						EndBarrage();
					}
				}
				break;

			case BossPhase.Charge:
				if (IsInAttackRange())
				{
					ChangeLogicState(LogicState.WaitToAttack);
					TriggerAnimation(AnimationTrigger.Idle);
				}
				else
				{
					MoveTowardsBeast();
				}
				break;
		}
	}

	/// <summary>
	/// One strike per charge, then a bomb left where it stood and back to hovering.
	/// </summary>
	protected override void Attack()
	{
		base.Attack();
		CreateWeapon(weaponType, weaponLoader);
		SpawnEnemyAtCurrentPosition(EnemyManager.EnemyType.Bomb, true);

		_phase = BossPhase.Retreat;
		ChangeLogicState(LogicState.Move);
		TriggerAnimation(AnimationTrigger.Move);
	}

	/// <summary>
	/// Hits do not move the boss (knockbackMultiplier is 0), and they must not restart its charge
	/// either, so it only resumes when something left it idle.
	/// </summary>
	protected override void CustomPostKnockbackAction()
	{
		if (logicState == LogicState.Idle)
		{
			StartMoving();
		}
	}

	private void StartBarrage()
	{
		_phase = BossPhase.Barrage;
		_shotsLeft = isEnraged ? Enraged_Barrage_Shots : Barrage_Shots;
		_shotIndex = 0;
		_shotTimer = Shot_Delay;
		TriggerAnimation(AnimationTrigger.Idle);
	}

	/// <summary>
	/// Barrage order: straight, tracking, straight (enraged), and always a reflect missile last.
	/// </summary>
	private void FireNextShot()
	{
		_shotsLeft--;
		if (_shotsLeft == 0)
		{
			CreateWeapon(reflectMissileType, weaponLoader);
		}
		else if (_shotIndex % 2 == 1)
		{
			GameObject missile = CreateWeapon(trackingMissileType, weaponLoader, false, true);
			missile.GetComponent<EnemyWeapon>().isCounterClockwise = EpicRandom.Range(0, 1) == 1;
		}
		else
		{
			GameObject missile = CreateWeapon(straightMissileType, weaponLoader);
			missile.transform.localPosition += new Vector3(EpicRandom.Range(-Missile_Jitter, Missile_Jitter), 0f, 0f);
		}
		_shotIndex++;
	}

	private void EndBarrage()
	{
		_barrageCount++;
		if (_barrageCount % 2 == 0)
		{
			CallReinforcements();
		}
		if (GameManager.instance.currentDifficulty == EpicConstants.Difficulty.Insane)
		{
			CreateDecoy();
		}

		_phase = BossPhase.Charge;
		TriggerAnimation(AnimationTrigger.Move);
	}

	/// <summary>
	/// Alternates between the boss spawn pool and choppers. They are manual spawns, so the wave
	/// only ends once they are dead too.
	/// </summary>
	private void CallReinforcements()
	{
		bool isChopperCall = (_barrageCount / 2) % 2 == 0;
		int count = isChopperCall ? Choppers_Per_Call : Reinforcements_Per_Call;
		for (int i = 0; i < count; i++)
		{
			EnemyManager.EnemyType enemyType = isChopperCall
				? EnemyManager.EnemyType.Chopper
				: EpicRandom.GetRandomElementOfList(EnemyManager.instance.GetBossSpawnPool());
			GameObject reinforcement = WaveManager.instance.SpawnEnemy(enemyType, null, false, true);
			_reinforcements.Add(reinforcement.GetComponent<Enemy>());
		}
	}

	/// <summary>
	/// Like the Decoy enemy's weapon: it strikes from another lane's spawn point.
	/// </summary>
	private void CreateDecoy()
	{
		GameObject decoy = CreateWeapon(WeaponManager.EnemyWeaponType.FinalBossDecoy, weaponLoader);
		MapManager.Spawner randomSpawner = MapManager.instance.GetRandomDifferentSpawner(spawner);
		decoy.transform.localPosition = MapManager.instance.GetSpawnLocalPosition(randomSpawner);
		decoy.FaceBeast();
	}

	protected override void Die(bool killedByBeast = true)
	{
		// Reinforcements still alive blow up with the boss, so its fall ends the wave.
		foreach (Enemy reinforcement in _reinforcements)
		{
			if (reinforcement != null && reinforcement.gameObject.activeInHierarchy && reinforcement.health > 0f)
			{
				reinforcement.SelfDestruct();
			}
		}
		_reinforcements.Clear();
		base.Die(killedByBeast);
	}
}
