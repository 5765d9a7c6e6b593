/// <summary>
/// Skin for the Kartherax beast. It is Epic rarity and has a single level.
/// </summary>
public class MutationSkinKartherax_CursedKartherax : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        // The description ignores showLevelAdd because the skin has no value that grows per level.
        return "Opened the wrong treasure chest.";
    }
    
    protected override void InitMutationProperties ()
    {
        // beastRequired ties this skin to the Kartherax, and isStartingMutation is false, so it is
        // not a starting mutation.
        mutId = MutId.SkinKartherax_CursedKartherax;
        name = "Cursed Kartherax";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Epic;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.Kartherax;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        // The single BeastSkin behavior owns index 0 of the value lists that follow.
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        // The one base value at index 0 pairs with BeastSkin.
        return new System.Collections.Generic.List<float> () { 11 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        // Adding 0 per level leaves the value flat, and with maxLevel 1 no level after the first
        // exists.
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
