/// <summary>
/// Skin for the CarnaxJr beast. It is Ultra rarity and has a single level.
/// </summary>
public class MutationSkinCarnaxJr_ShadowCarnax : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        // The same line is returned whether or not showLevelAdd is set, because nothing here grows
        // with level.
        return "He came from the dark side of the moon.";
    }
    
    protected override void InitMutationProperties ()
    {
        // beastRequired limits this skin to the CarnaxJr, and isStartingMutation is false, so it
        // is not a starting mutation.
        mutId = MutId.SkinCarnaxJr_ShadowCarnax;
        name = "Shadow Carnax";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.CarnaxJr;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        // BeastSkin is the only behavior, so each of the value lists below has a single entry at
        // index 0.
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        // The one base value at index 0 matches the BeastSkin behavior.
        return new System.Collections.Generic.List<float> () { 15 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        // A level value of 0 keeps the base value unchanged, and maxLevel 1 means no level is ever
        // added.
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
