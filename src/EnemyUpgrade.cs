using System.Collections.Generic;

/// <summary>
/// Upgrade an enemy can roll on spawn. Each named instance pairs the status effect it grants with
/// the health multiple and score bonus it brings. Ids are stored as ints (challenge values), so
/// they must not change.
/// </summary>
public class EnemyUpgrade
{
	public static readonly EnemyUpgrade None = new EnemyUpgrade(0, Enemy.StatusEffect.None, 1f, 0f);
	public static readonly EnemyUpgrade Bomb = new EnemyUpgrade(1, Enemy.StatusEffect.Bomb, 1f, 0.25f);
	public static readonly EnemyUpgrade Fast = new EnemyUpgrade(2, Enemy.StatusEffect.Fast, 1f, 0.25f);
	public static readonly EnemyUpgrade Heavy = new EnemyUpgrade(3, Enemy.StatusEffect.Heavy, 1.5f, 0.5f);
	public static readonly EnemyUpgrade Lightweight = new EnemyUpgrade(4, Enemy.StatusEffect.Lightweight, 0.75f, 0.25f);
	public static readonly EnemyUpgrade Rocket = new EnemyUpgrade(5, Enemy.StatusEffect.Rocket, 1.25f, 0.5f);

	/// <summary>
	/// Declared after the instances, which static initialisation runs in text order. None is
	/// included; random picks exclude it.
	/// </summary>
	public static List<EnemyUpgrade> allUpgrades = new List<EnemyUpgrade> { None, Bomb, Fast, Heavy, Lightweight, Rocket };

	private readonly int _id;
	public readonly Enemy.StatusEffect statusEffect;
	/// <summary>
	/// Multiplies the enemy's max health, e.g. 1.5 turns 400 into 600.
	/// </summary>
	public readonly float healthMultiple;
	/// <summary>
	/// Added to the enemy's scrap multiplier, e.g. 0.5 makes it 1.5.
	/// </summary>
	public readonly float scoreIncrease;

	private EnemyUpgrade(int id, Enemy.StatusEffect statusEffect, float healthMultiple, float scoreIncrease)
	{
		_id = id;
		this.statusEffect = statusEffect;
		this.healthMultiple = healthMultiple;
		this.scoreIncrease = scoreIncrease;
	}

	public static explicit operator int(EnemyUpgrade upgrade)
	{
		return upgrade._id;
	}

	/// <summary>
	/// An id that names no upgrade gives null.
	/// </summary>
	public static explicit operator EnemyUpgrade(int id)
	{
		foreach (EnemyUpgrade upgrade in allUpgrades)
		{
			if (upgrade._id == id)
			{
				return upgrade;
			}
		}
		return null;
	}
}
