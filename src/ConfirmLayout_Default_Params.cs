/*
 * Holds the settings that ConfirmLayout_Default.SetupConfirmLayoutParams reads after casting its
 * argument to this type.
 */
using UnityEngine;

public class ConfirmLayout_Default_Params : ConfirmLayoutParams {

    public ConfirmLayout_Default.IconType iconType;
    public Sprite iconSprite;

    public ConfirmLayout_Default.BackgroundStyle backgroundColor;
    
    public string title;
    public string subtitle;

    public string description;
    public string descriptionLower;
    /// <summary>
    /// A value above zero shows the price and checks it against the player's BioBits; zero or below
    /// means the action is free.
    /// </summary>
    public int biobitsPrice;

    public ConfirmLayout_Default.ConfirmFunction confirmFunction;
    
    public string yesText;
    public string noText;

    /// <summary>
    /// The constructor never sets subtitle. The Yes and No labels default to "YES" and "NO".
    /// </summary>
    public ConfirmLayout_Default_Params(ConfirmLayout_Default.IconType iconType, Sprite iconSprite, ConfirmLayout_Default.BackgroundStyle backgroundColor, string title, 
                        string description, string descriptionLower, int biobitsPrice, ConfirmLayout_Default.ConfirmFunction confirmFunction, string yesText="YES", string noText="NO") {
        this.iconType = iconType;
        this.iconSprite = iconSprite;
        this.backgroundColor = backgroundColor;
        this.title = title;
        this.description = description;
        this.descriptionLower = descriptionLower;
        this.biobitsPrice = biobitsPrice;
        this.confirmFunction = confirmFunction;
        this.yesText = yesText;
        this.noText = noText;
    }
}
