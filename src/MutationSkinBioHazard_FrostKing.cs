/// <summary>
/// Skin for the BioHazard beast, granted by the Frost King bundle. It is marked Active, so the
/// details screen offers the shop.
/// </summary>
public class MutationSkinBioHazard_FrostKing : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        return "All bow before the king of the frozen wastes!";
    }
    
    protected override void InitMutationProperties ()
    {
        mutId = MutId.SkinBioHazard_FrostKing;
        name = "Frost King";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Epic;
        type = Type.Skin;
        beastRequired = BeastManager.BeastType.BioHazard;
        promoStatus = PromoStatus.Active;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 25 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
