/// <summary>
/// Skin for the BioHazard beast. It is Ultra rarity and has a single level.
/// </summary>
public class MutationSkinBioHazard_GoldHazard : Mutation
{
    /// <summary>
    /// The showLevelAdd flag is ignored, so the text stays the same at any level.
    /// </summary>
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "Solid gold, and just as toxic.";
    }
    
    protected override void InitMutationProperties ()
    {
        // beastRequired ties this skin to the BioHazard, and isStartingMutation is false, so it is
        // not a starting mutation.
        mutId = MutId.SkinBioHazard_GoldHazard;
        name = "Gold Hazard";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.BioHazard;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        // BeastSkin is the only behavior, so index 0 of each value list below belongs to it.
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        // The single base value at index 0 pairs with BeastSkin.
        return new System.Collections.Generic.List<float> () { 9 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        // A level value of 0 keeps the value flat, and maxLevel 1 leaves no later level to add it
        // at.
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
