/// <summary>
/// Skin for the BabyYeti beast. It is Ultra rarity and has a single level.
/// </summary>
public class MutationSkinBabyYeti_DarkYeti : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        // Fixed flavor text with no value slots, so showLevelAdd has no effect.
        return "Born in the longest night of the polar winter.";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinBabyYeti_DarkYeti;
        name = "Dark Yeti";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        // Type Skin with beastRequired BabyYeti keeps this skin to that one beast.
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.BabyYeti;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        // With one behavior, BeastSkin takes index 0 in the base and level lists.
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        // Dark Yeti's BeastSkin value is 14, unlike the 16 and 10 of the other BabyYeti skins.
        return new System.Collections.Generic.List<float> () { 14 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        // The step is 0, so 14 stays the same at every level.
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
