/*
 * Defines the beast skin identifiers as a nested enum and holds nothing else; each name joins a
 * beast and one of its skins, with _Default marking a beast's base skin.
 */
using UnityEngine;

public static class BeastSkin
{
	#region var
    public enum Type
    {
        /// <summary>
        /// None is 0, so an unassigned Type field or default(Type) reads as no skin.
        /// </summary>
        None = 0,

        BioHazard_Default = 1,
        Salamancer_Default = 2,
        BionicBunny_Default = 3,
        BabyYeti_Default = 4,
        Kartherax_Default = 5,
        CarnaxJr_Default = 6,
        ToxicMantis_Default = 7,

        /// <summary>
        /// Numbers are explicit and not grouped by beast (BabyYeti skins are 4, 10, 14 and 16), and
        /// 25 is the highest used.
        /// </summary>
        BioHazard_RadioactiveHazard = 8,
        BioHazard_GoldHazard = 9,

        BabyYeti_DowntonYeti = 10,

        Kartherax_CursedKartherax = 11,

        BionicBunny_SpeedFiend = 12,

        Salamancer_UndeadSalamancer = 13,

        BabyYeti_DarkYeti = 14,

        CarnaxJr_ShadowCarnax = 15,

        BabyYeti_BotanicalYeti = 16,

        ToxicMantis_MagmaMantis = 17,

        BioHazard_HauntedHazard = 18,

        Salamancer_VenomousSalamancer = 19,
        Salamancer_ShadowSalamancer = 20,

        Kartherax_ShadowKartherax = 21,

        ToxicMantis_VenomousMantis = 22,

        Frogzard_Default = 23,
        Frogzard_Magmazard = 24,

        BioHazard_FrostKing = 25,
    }
	#endregion

}
