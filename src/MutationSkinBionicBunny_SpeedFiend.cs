/// <summary>
/// Skin for the BionicBunny beast. It is Ultra rarity and has a single level.
/// </summary>
public class MutationSkinBionicBunny_SpeedFiend : Mutation
{
    /// <summary>
    /// The text is fixed and does not read showLevelAdd, since no value here changes with level.
    /// </summary>
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "Zero to sixty in one hop.";
    }
    
    protected override void InitMutationProperties ()
    {
        // Every property the base class needs is set here; beastRequired restricts the skin to the
        // BionicBunny, and it is not a starting mutation.
        mutId = MutId.SkinBionicBunny_SpeedFiend;
        name = "Speed Fiend";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.BionicBunny;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        // BeastSkin is the one behavior, so the value lists below each hold one entry, at index 0.
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        // The base value at index 0 belongs to the BeastSkin behavior.
        return new System.Collections.Generic.List<float> () { 12 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        // Adds 0 per level, so the value never moves, and with maxLevel 1 there is only one level
        // anyway.
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
