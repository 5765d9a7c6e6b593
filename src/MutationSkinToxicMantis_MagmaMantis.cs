/// <summary>
/// Defines an Ultra skin for the ToxicMantis beast, tied to it through beastRequired and not a
/// starting mutation. Its description is fixed text that ignores showLevelAdd. Its one behavior,
/// BeastSkin, takes index 0 of the value lists: a base value of 17 and a level value of 0, so with
/// maxLevel 1 the value never changes.
/// </summary>
public class MutationSkinToxicMantis_MagmaMantis : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "Hatched in a volcano. Handle with oven mitts.";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinToxicMantis_MagmaMantis;
        name = "Magma Mantis";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.ToxicMantis;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 17 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
