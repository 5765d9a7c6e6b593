/// <summary>
/// Defines a one-level skin mutation of Epic rarity that names the BioHazard beast as required and
/// is not a starting mutation. InitMutationProperties assigns the inherited fields; unlike most
/// setup here, it also sets promoStatus to Legacy. GetBehaviors tags it BeastSkin. The value hooks
/// build fresh one-element lists on every call: base 18, per-level 0. The description is fixed text
/// whatever showLevelAdd is.
/// </summary>
public class MutationSkinBioHazard_HauntedHazard : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "Trick or treat, smell my feet!\n(They smell like Pumpkin Spice).";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinBioHazard_HauntedHazard;
        name = "Haunted Hazard";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Epic;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.BioHazard;
        promoStatus = PromoStatus.Legacy;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 18 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
