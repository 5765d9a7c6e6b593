/// <summary>
/// Skin for the BioHazard beast, granted by the Nuclear bundle. Like the Haunted bundle's skin it
/// is kept as a Legacy promotional item.
/// </summary>
public class MutationSkinBioHazard_RadioactiveHazard : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "Glows in the dark. Do not lick.";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinBioHazard_RadioactiveHazard;
        name = "Radioactive Hazard";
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
        return new System.Collections.Generic.List<float> () { 8 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
