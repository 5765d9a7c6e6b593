/*
 * Holds the state of a saved battle run as plain fields. Every field starts at an empty default,
 * so IsBlobLoaded can tell a filled-in blob from a fresh one by whether wave still equals -1.
 */
using System.Collections.Generic;

public class BattleSaveBlob
{
  /// <summary>
  /// Sentinel wave for a blob that holds no saved battle.
  /// </summary>
  const int Default_Wave = -1;

  public int wave;
  public Area.AreaId currentAreaId;
  public int scrap;
  public int bestCombo;
  public float cooldown;
  public EpicConstants.Difficulty difficulty;
  public BeastManager.BeastType beastType;
  public int botsDestroyed;
  public int currentHealth;
  public bool hasRevived;
  public List<int> currentMutations;
  public List<int> mutationChoices;
  public Dictionary<int, int> serumUseCount;

  public BattleSaveBlob()
  {
    wave = Default_Wave;
    currentAreaId = Area.AreaId.None;
    scrap = 0;
    bestCombo = 0;
    cooldown = float.MaxValue;
    difficulty = EpicConstants.Difficulty.None;
    beastType = BeastManager.BeastType.None;
    botsDestroyed = 0;
    currentHealth = 0;
    hasRevived = true;
    currentMutations = new List<int>();
    mutationChoices = new List<int>();
    // Serum counts start with one zero entry for each Serum.SerumId value, keyed by its int value.
    serumUseCount = DefaultSerumsUsed();
  }

  Dictionary<int, int> DefaultSerumsUsed()
  {
    var result = new Dictionary<int, int>();
    foreach (var serumId in EpicUtils.GetEnumValues<Serum.SerumId>())
    {
      result.Add((int)serumId, 0);
    }
    return result;
  }

  public bool IsBlobLoaded()
  {
    // Any wave other than -1 counts as loaded, so wave 0 returns true.
    return wave != Default_Wave;
  }
}
