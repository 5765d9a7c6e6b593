/// <summary>
/// Defines a one-level Ultra-rarity skin mutation that names the Kartherax beast as required and is
/// not a starting mutation. InitMutationProperties fills the inherited identity, rarity and type
/// fields. GetBehaviors returns only BeastSkin. The base-value and level-value hooks each allocate
/// a new one-element list on every call, holding 21 and 0 respectively. The description text never
/// varies with showLevelAdd.
/// </summary>
public class MutationSkinKartherax_ShadowKartherax : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "His ink bath lasted too long.";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinKartherax_ShadowKartherax;
        name = "Shadow Kartherax";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.Kartherax;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 21 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
