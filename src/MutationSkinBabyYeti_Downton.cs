/// <summary>
/// Skin for the BabyYeti beast. Its MutId is SkinBabyYeti_DowntonYeti and it loads the
/// BabyYeti_DowntonYeti sprites.
/// </summary>
public class MutationSkinBabyYeti_Downton : Mutation
{
    protected override string GetRawDescription (bool showLevelAdd)
    {
        // Plain flavor line; showLevelAdd is unused since nothing here depends on level.
        return "Takes his tea at four o'clock sharp.";
    }
    
    protected override void InitMutationProperties ()
    {
        // This MutId ends in DowntonYeti, while the class name ends in Downton.
        mutId = MutId.SkinBabyYeti_DowntonYeti;
        name = "Downton Yeti";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Skin;
        // beastRequired ties this Skin entry to BabyYeti.
        beastRequired = BeastManager.BeastType.BabyYeti;
    }

    protected override System.Collections.Generic.List<BehaviorType> GetBehaviors ()
    {
        // One behavior only, so BeastSkin reads index 0 of each value list.
        return new System.Collections.Generic.List<BehaviorType> () { BehaviorType.BeastSkin };
    }
    
    protected override System.Collections.Generic.List<float> GetBaseValuesStatic ()
    {
        // The BeastSkin value for Downton Yeti is 10; the Botanical and Dark skins use 16 and 14.
        return new System.Collections.Generic.List<float> () { 10 };
    }
    
    protected override System.Collections.Generic.List<float> GetLevelValuesStatic ()
    {
        // A 0 step leaves 10 unchanged whatever the level.
        return new System.Collections.Generic.List<float> () { 0.0f };
    }
}
