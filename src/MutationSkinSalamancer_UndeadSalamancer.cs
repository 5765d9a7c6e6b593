/// <summary>
/// Skin for the Salamancer beast. It is Epic rarity and has a single level.
/// </summary>
public class MutationSkinSalamancer_UndeadSalamancer : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        // The text is fixed and ignores showLevelAdd, since nothing here scales with level.
        return "Too stubborn to stay dead.";
    }
    
    protected override void InitMutationProperties ()
    {
        // beastRequired restricts this skin to the Salamancer, and isStartingMutation is false, so
        // it is not a starting mutation.
        mutId = MutId.SkinSalamancer_UndeadSalamancer;
        name = "Undead Salamancer";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Epic;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.Salamancer;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        // BeastSkin is the only behavior, so each of the value lists below holds one entry at
        // index 0.
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        // The one base value at index 0 belongs to BeastSkin.
        return new System.Collections.Generic.List<float> () { 13 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        // A level value of 0 keeps the value fixed, and maxLevel 1 gives no second level to apply
        // it at.
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
