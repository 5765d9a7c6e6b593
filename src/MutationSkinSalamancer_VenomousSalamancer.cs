/// <summary>
/// Defines a one-level Ultra-rarity skin mutation that names the Salamancer beast as required and
/// is not a starting mutation. InitMutationProperties assigns the inherited identity, rarity and
/// type fields, and GetBehaviors lists only BeastSkin. Both value hooks return newly built
/// single-entry lists: a base value of 19 and a per-level value of 0. The description is a constant
/// string, so showLevelAdd changes nothing.
/// </summary>
public class MutationSkinSalamancer_VenomousSalamancer : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "Distinctive markings warn aggressive bots to steer clear!";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinSalamancer_VenomousSalamancer;
        name = "Venomous Salamancer";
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
        return new System.Collections.Generic.List<float> () { 19 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
