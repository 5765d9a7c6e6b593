/*
 * Maps each crate tier to a prefab assigned in the scene and to a price. CreateCrate looks up the
 * tier's prefab through GetCratePrefab and instantiates it, while GetPremiumCratePrice prices only
 * the Elite, Nuclear and Quantum tiers. Awake publishes the most recently woken component through
 * the static instance.
 */
using UnityEngine;

public class CrateManager : MonoBehaviour
{
	public GameObject prefabCrateFree;
	public GameObject prefabCrateIron;
	public GameObject prefabCrateSteel;
	public GameObject prefabCrateReinforced;
	public GameObject prefabCrateElite;
	public GameObject prefabCrateNuclear;
	public GameObject prefabCrateQuantum;

	private static CrateManager _instance;
	public static CrateManager instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	public decimal GetPremiumCratePrice(Crate.Tier crateTier)
	{
		switch (crateTier)
		{
			case Crate.Tier.Elite:
				return 2.99m;
			case Crate.Tier.Nuclear:
				return 4.99m;
			case Crate.Tier.Quantum:
				return 9.99m;
		}

		// Free, Iron, Steel, Reinforced and any other tier fall through to a price of zero.
		return 0;
	}

	public GameObject CreateCrate(Crate.Tier crateTier)
	{
		GameObject cratePrefab = GetCratePrefab(crateTier);
		// A tier with no prefab assigned, or one outside the switch, yields null instead of an
		// instance.
		if (cratePrefab != null)
		{
			GameObject crate = Instantiate(cratePrefab);
			crate.transform.localScale = Vector3.one;
			return crate;
		}

		return null;
	}

	private GameObject GetCratePrefab(Crate.Tier crateTier)
	{
		switch (crateTier)
		{
			case Crate.Tier.Free:
				return prefabCrateFree;
			case Crate.Tier.Iron:
				return prefabCrateIron;
			case Crate.Tier.Steel:
				return prefabCrateSteel;
			case Crate.Tier.Reinforced:
				return prefabCrateReinforced;
			case Crate.Tier.Elite:
				return prefabCrateElite;
			case Crate.Tier.Nuclear:
				return prefabCrateNuclear;
			case Crate.Tier.Quantum:
				return prefabCrateQuantum;
			default:
				return null;
		}
	}
}
