/*
 * Holds sprite references assigned in the inspector and turns TextSprite values into inline sprite
 * tags for rich text. GetBeastHeadSpriteByType maps each beast type to its head sprite field.
 * GetInlineSprite builds a TextMesh Pro sprite tag that names the enum value inside the
 * InlineAssets sprite asset.
 */
using UnityEngine;
public class GlobalSpriteManager : MonoBehaviour
{
    #region Global Sprite Manager Functionality
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance wins.
    /// </summary>
    private static GlobalSpriteManager _instance;
    public enum TextSprite
    {
        //For all added sprites you must add to the TMProManager spriteAssets array or your may see a bunch of null reference errors logged!!!!!!!!!!
        DoubleBioBits,
        /// <summary>
        /// The enum names are written verbatim as the name attribute of the inline tag, so each
        /// must match a sprite name in the InlineAssets asset.
        /// </summary>
        BioBit_Disabled,
        Scrap,
        Battery_CrateTeleporter,
        ScrapGlow,
        BioBit,
        Clock, //Raw_Clock = 0x231A
        HelixWhite,
        HelixPurple,
        BioBit_GameOver,
        IconSettings, //Raw_Gear = 0x2699
        IconRank,
        IconShop,
        Battery_Popup,
        BioBit_RankUp,
        IconAddBioBits, //Icon_Add
        HelixWhite_Tutorial,
        Scrap_Tutorial,
        BioBit_Tutorial,
        Battery_Tutorial,
        HelixWhite_CrateDetails,
        IconLeaderboard, //Raw_Leaderboard
        BioBit_Shop,
        IconCaution,
        BioBit_CrateTeleporter,
        CrateLock,
        HelixWhite_MutationDetails,
        HelixWhite_OpenCrate_RightOfIcon,
        HelixWhite_OpenCrate_MaxMsg,
        IconPrestige,
        Trophy_GameOver,
        IconArrow,
    }
    #endregion
    [Header("Special Packages")] //Separated from the other since these packages won't be unlocked when the game initializes so they wont merge
    public Sprite spriteSpecialBundle_Title;
    public Sprite spriteSpecialBundle_Items;
    [Header("Beast Heads")]
    public Sprite spriteBioHazardHead;
    public Sprite spriteSalamancerHead;
    public Sprite spriteBabyYetiHead;
    public Sprite spriteBionicBunnyHead;
    public Sprite spriteCarnaxJrHead;
    public Sprite spriteKartheraxHead;
    public Sprite spriteToxicMantisHead;
    public Sprite spriteFrogzardHead;
    [Header("Mutations")]
    public Sprite spriteMutationHelix;
    public Sprite spriteMutationMaxStar;
    public Sprite spriteMutationUpgradeArrow;
    public Sprite spriteMaskRectangle;
    public Sprite spriteMaskHexagon;
    public Sprite spriteMaskOval;
    public Sprite spriteSelectedRectangle;
    public Sprite spriteSelectedHexagon;
    public Sprite spriteSelectedOval;
    [Header("Crates")]
    public Sprite spriteCrateBackgroundGold;
    public Sprite spriteCrateBackgroundBlue;
    [Header("Others")]
    public Sprite spriteBioBit;
    public Sprite spriteQuestion;
    public Sprite spriteSaveToCloud;
    public Sprite spriteRecoverFromCloud;
    public Sprite spriteCaution;
    public static GlobalSpriteManager instance
    {
        get { return _instance; }
    }
    public void Awake()
    {
        _instance = this;
    }
    public Sprite GetBeastHeadSpriteByType(BeastManager.BeastType beastType)
    {
        // Each listed type returns its field, which is null if left unassigned in the inspector,
        // and no error is logged in that case. Types not listed log an error and return null.
        switch (beastType) {
            case BeastManager.BeastType.BioHazard: return spriteBioHazardHead;
            case BeastManager.BeastType.Salamancer: return spriteSalamancerHead;
            case BeastManager.BeastType.BabyYeti: return spriteBabyYetiHead;
            case BeastManager.BeastType.Kartherax: return spriteKartheraxHead;
            case BeastManager.BeastType.CarnaxJr: return spriteCarnaxJrHead;
            case BeastManager.BeastType.ToxicMantis: return spriteToxicMantisHead;
            case BeastManager.BeastType.BionicBunny: return spriteBionicBunnyHead;
            case BeastManager.BeastType.Frogzard: return spriteFrogzardHead;
        }
        Debug.LogError("Missing Beast Head sprite reference for " + beastType);
        return null;
    }
    public string GetInlineSprite(TextSprite textSprite, bool tintable = false) {
        // For example, Scrap with tintable true gives <sprite="InlineAssets" name="Scrap" tint=1>.
        // The tint attribute makes the sprite take the colour of the surrounding text, and without
        // it the sprite keeps its own colours.
        if (tintable) {
            return "<sprite=\"InlineAssets\" name=\"" + textSprite + "\" tint=1>";
        }
        return "<sprite=\"InlineAssets\" name=\"" + textSprite + "\">";
    }
}
