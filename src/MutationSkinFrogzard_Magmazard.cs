/// <summary>
/// Defines a one-level Ultra-rarity skin mutation that names the Frogzard beast as required and is
/// not a starting mutation. InitMutationProperties assigns the inherited fields, and GetBehaviors
/// tags it BeastSkin. Each value hook returns a new single-entry list: base 24, per-level 0. The
/// fixed description ignores showLevelAdd and ends with a U+FEFF character inside the returned
/// string.
/// </summary>
public class MutationSkinFrogzard_Magmazard : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "This zard has a hot temper!\uFEFF";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinFrogzard_Magmazard;
        name = "Magmazard";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.Frogzard;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 24 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
