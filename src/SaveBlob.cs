/*
 * Holds the player's saved progress and settings as public fields, and its constructor builds the
 * state of a new game. The per-beast, per-mutation and per-serum dictionaries are keyed by each
 * type's id cast to int and filled from the BeastDataManager, MutationManager and SerumManager
 * singletons, so those managers must be loaded before a SaveBlob is built. Bundle flags are filled
 * from the values of the Bundle enum instead.
 */
using System;
using System.Collections.Generic;

public class SaveBlob {
	public int totalBioBits;
	public bool biobitsMultiplier;

	public bool isMusicEnabled;
	public bool isSoundEnabled;
	public int completedRuns;

	/// <summary>
	/// Filled in the constructor, while the per-beast stat dictionaries below are created empty and
	/// given one entry per beast by InitDefaultBeastDataValues.
	/// </summary>
	public Dictionary<int, bool> beastUnlocks;
	public Dictionary<int, int> difficultyCompletion;
	public Dictionary<int, int> beastHighScores = new Dictionary<int, int>();
	public Dictionary<int, int> beastWins = new Dictionary<int, int>();
	public Dictionary<int, int> enemiesKilled = new Dictionary<int, int>();
	public Dictionary<int, int> bestCombos = new Dictionary<int, int>();
	public Dictionary<int, int> bestWaves = new Dictionary<int, int>();
	/// <summary>
	/// The three slot-mutation maps start at -1 for each beast, while the stat maps start at 0.
	/// </summary>
	public Dictionary<int, int> battleSlotMutations = new Dictionary<int, int>();
	public Dictionary<int, int> beastSlotMutations = new Dictionary<int, int>();
	public Dictionary<int, int> skinSlotMutations = new Dictionary<int, int>();

	public Dictionary<int, int> mutationLevels;
	public Dictionary<int, int> mutationCounts;
	public Dictionary<int, bool> mutationSeen;
	
	public Dictionary<int, int> serumInventory;

	public Dictionary<int, bool> tutorialStatus = new Dictionary<int, bool>();

	/// <summary>
	/// The three challenge lists are read by index together, and the constructor gives each of them
	/// three entries.
	/// </summary>
	public List<int> currentChallengeIds;
	public List<int> challengeDifficulties;
	public List<int> challengesProgress;
	/// <summary>
	/// Starts at 2, the highest id placed in currentChallengeIds.
	/// </summary>
	public int newChallengeId;
	public int challengeRank;
	public int challengeStars;
	public int lastRunRatingPopup;
	
	public int batteries;
	public int crateDropIndex;

	public Dictionary<int, bool> bundlesPurchased;

	public List<int> crateTiers = new List<int>();
	public List<int> crateMutations = new List<int>();
	public List<int> crateMutationCounts = new List<int>();
	public List<string> crateStartUnlockTimes = new List<string>();
	public List<int> nextCrateTiers = new List<int>();
	public List<int> nextCrateMutations = new List<int>();
	public List<int> nextCrateMutationCounts = new List<int>();
	public string lastAdWatchTime;

	public bool hasWarpedFirstIronCrate;

	public string nuclearCode;

	public bool notificationsOn;
	public bool areHighlightsOn;

	public SaveBlob() {
		// A new save starts with 150 bio bits and a challenge rank of 1, and its counters start at
		// 0.
		totalBioBits = 150;
		biobitsMultiplier = false;
		isMusicEnabled = true;
		isSoundEnabled = true;
		completedRuns = 0;
        lastRunRatingPopup = 0;

		batteries = 0;

		hasWarpedFirstIronCrate = false;

		nuclearCode = string.Empty;

		currentChallengeIds = new List<int>() { 0, 1, 2 };
		challengesProgress = new List<int>() { 0, 0, 0 };
		challengeDifficulties = new List<int>() { (int)EpicConstants.Difficulty.None, (int)EpicConstants.Difficulty.None, (int)EpicConstants.Difficulty.None };
		challengeStars = 0;
		challengeRank = 1;
		newChallengeId = 2;

        notificationsOn = true;
        areHighlightsOn = false;

		// Four current crate slots and five queued next-crate slots, all Empty. The crate
		// mutation and count lists start empty, so their lengths do not match the tier lists.
		for (int i = 0; i < PlayerManager.Teleporter_Slots + 1; i++) {
			crateTiers.Add((int)Crate.Tier.Empty);
		}

		for (int i = 0; i < PlayerManager.Next_Crate_Slots; i++) {
			nextCrateTiers.Add((int)Crate.Tier.Empty);
		}

		// If a manager instance is null these calls throw a NullReferenceException, and if its
		// collection is empty the matching map stays empty.
		beastUnlocks = DefaultBeastUnlocks();
		difficultyCompletion = DefaultDifficultyCompletion();
		mutationLevels = DefaultMutationLevels();
		mutationCounts = DefaultMutationCounts();
		mutationSeen = DefaultMutationsSeen();
		serumInventory = DefaultSerumInventory();
		bundlesPurchased = DefaultBundlesPurchased();
		// Runs after the field initializers have created the per-beast dictionaries. It throws if
		// two BeastData entries share a beastType, because Dictionary.Add rejects duplicate keys.
		InitDefaultBeastDataValues();

		// Create timestamp back in time for when ad was last watched
		lastAdWatchTime = DateTime.UtcNow.AddMinutes(-10).ToString("O"); // "O" is ISO 8601 format. Reference: http://msdn.microsoft.com/en-us/library/az4se3k1.aspx
	}
		
	/// <summary>
	/// Adds one entry per beast to each per-beast map, keyed by (int)beastType. Stats start at 0
	/// and slot mutations at -1.
	/// </summary>
	void InitDefaultBeastDataValues () {
		foreach (BeastData beastData in BeastDataManager.instance.allBeastData.Values) {
			int key = (int) beastData.beastType;
			beastWins.Add(key, 0);
			enemiesKilled.Add(key, 0);
			bestCombos.Add(key, 0);
			bestWaves.Add(key, 0);
			beastHighScores.Add(key, 0);
			battleSlotMutations.Add(key, -1);
			beastSlotMutations.Add(key, -1);
			skinSlotMutations.Add(key, -1);
		}
	}

	static Dictionary<int, bool> DefaultBeastUnlocks () {
		Dictionary<int, bool> dict = new Dictionary<int, bool>();
		foreach (BeastData beastData in BeastDataManager.instance.allBeastData.Values) {
			// Each beast's unlock flag is copied from its isUnlockedByDefault value.
			dict.Add((int) beastData.beastType, beastData.isUnlockedByDefault);
		}
		return dict;
	}

	static Dictionary<int, int> DefaultDifficultyCompletion () {
		Dictionary<int, int> dict = new Dictionary<int, int>();
		foreach (BeastData beastData in BeastDataManager.instance.allBeastData.Values) {
			dict.Add((int) beastData.beastType, (int)EpicConstants.Difficulty.None);
		}
		return dict;
	}
	
	static Dictionary<int, int> DefaultMutationLevels () {
		Dictionary<int, int> dict = new Dictionary<int, int>();
		foreach (Mutation mutation in MutationManager.instance.GetAllMutations().Values) {
			// Starting mutations begin at level 1 and all others at 0. For example, a mutation
			// with isStartingMutation true gets an entry of its mutId mapped to 1.
			int level = (mutation.isStartingMutation == true) ? 1 : 0;
			dict.Add((int) mutation.mutId, level);
		}
		return dict;
	}

	static Dictionary<int, int> DefaultMutationCounts () {
		Dictionary<int, int> dict = new Dictionary<int, int>();
		foreach (Mutation mutation in MutationManager.instance.GetAllMutations().Values) {
			// Each mutation's owned count starts at zero.
			dict.Add((int) mutation.mutId, 0);
		}
		return dict;
	}

	static Dictionary<int, bool> DefaultMutationsSeen () {
		Dictionary<int, bool> dict = new Dictionary<int, bool>();
		foreach (Mutation mutation in MutationManager.instance.GetAllMutations().Values) {
			dict.Add((int) mutation.mutId, false);
		}
		return dict;
	}

	static Dictionary<int, int> DefaultSerumInventory () {
		Dictionary<int, int> dict = new Dictionary<int, int>();
		foreach (Serum serum in SerumManager.instance.GetAllSerums().Values) {
			dict.Add((int) serum.serumId, 0);
		}
		return dict;
	}

	static Dictionary<int, bool> DefaultBundlesPurchased () {
		Dictionary<int, bool> dict = new Dictionary<int, bool>();
		// Each Bundle enum value gets a false entry, so this map's size follows the enum and not
		// any manager.
		foreach (PurchaseManager.Bundle bundle in EpicUtils.GetEnumValues<PurchaseManager.Bundle>()) {
			dict.Add((int) bundle, false);
		}
		return dict;
	}
}
