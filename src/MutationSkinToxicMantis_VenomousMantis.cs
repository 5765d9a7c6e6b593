/// <summary>
/// Defines a one-level Ultra-rarity skin mutation that names the ToxicMantis beast as required and
/// is not a starting mutation. InitMutationProperties assigns the inherited fields, and
/// GetBehaviors tags it BeastSkin. Each value hook returns a new one-element list: base 22,
/// per-level 0. The description is constant regardless of showLevelAdd, and its returned string
/// ends with a U+FEFF character.
/// </summary>
public class MutationSkinToxicMantis_VenomousMantis : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "More toxic than Britney.\uFEFF";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinToxicMantis_VenomousMantis;
        name = "Venomous Mantis";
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
        return new System.Collections.Generic.List<float> () { 22 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
