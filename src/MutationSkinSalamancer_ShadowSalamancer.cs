/// <summary>
/// Defines a one-level Ultra-rarity skin mutation that names the Salamancer beast as required and
/// is not a starting mutation. InitMutationProperties fills the inherited identity, rarity and type
/// fields. GetBehaviors returns a single BeastSkin entry. Each value hook builds a fresh
/// one-element list per call, with a base value of 20 and a per-level value of 0. showLevelAdd has
/// no effect on the description.
/// </summary>
public class MutationSkinSalamancer_ShadowSalamancer : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "Shops mostly at Hot Topic.";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinSalamancer_ShadowSalamancer;
        name = "Shadow Salamancer";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.Salamancer;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 20 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
