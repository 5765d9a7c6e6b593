/*
 * Shows one confirmation dialog at a time by activating one of several layout objects and handing
 * it a params object built from game data. Requests come in two ways: static click events from
 * other UI managers, hooked up in Awake, and public OpenConfirm methods called directly through
 * the static instance. Each handler and OpenConfirm method builds its params and ends in
 * ShowConfirm, which hides every layout, activates this object, then activates and sets up the
 * layout matching a ConfirmLayoutStyle. Most requests carry a caller's callback that the layout
 * receives as its confirm action. Close, or Escape when no shop, global disabler or notification
 * overlay is active, deactivates the whole object.
 */
using System.Collections.Generic;
using UnityEngine;

using TMPro;

public class ConfirmUIManager : MonoBehaviour
{
    /// <summary>
    /// Order matters: GetLayoutObject indexes this list by the ConfirmLayoutStyle value, so entry 0
    /// must be the default layout, 1 the cloud-save layout and 2 the resume-game layout, and each
    /// entry needs a ConfirmLayout component.
    /// </summary>
    [Header ("Confirm Layouts")]
    public List<GameObject> confirmLayoutList;

    /// <summary>
    /// Set by ShowConfirm to the layout just configured and reset to null by HideAllLayouts.
    /// </summary>
    ConfirmLayout _activeConfirmLayout;

    /// <summary>
    /// Assigned in Awake, so whichever instance wakes last is the one other managers reach through
    /// instance.
    /// </summary>
    static ConfirmUIManager _instance;
    public static ConfirmUIManager instance { get { return _instance; } }

	private void Awake () 
    {
		// The handlers below are registered here, before Start deactivates the object; because the
		// events are static, a click still reaches this manager while it is hidden, and
		// ShowConfirm then reactivates it.
		_instance = this;

        BeastsUIManager.onClickUnlockBeast += HandleClick_BeastSelect_UnlockBeast;
        WaveOverUIManager.onClickBuySerum += HandleClick_WaveOver_BuySerum;
        WaveOverUIManager.onClickUseSerum += HandleClick_WaveOver_UseSerum;
        ChallengeUIRecord.onClickReplace += HandleClick_ChallengeRecord_Replace;
        TutorialManager.onRateGameConfirmEvent += HandleEvent_Tutorial_RateGame;
    }

    private void Start ()
    {
        // Runs after Awake has registered the handlers, so the dialog starts hidden but can still
        // be requested.
        Close();	
	}

    void Update ()	
    {
        // Escape is ignored while the shop, global disabler or notification overlays are active,
        // so one press does not close this dialog underneath them; all three instances must exist
        // or this line throws.
        if(Input.GetKeyDown(KeyCode.Escape) && !ShopUIManager.instance.gameObject.activeInHierarchy && !DisablerGlobalUIManager.instance.gameObject.activeInHierarchy && !NotificationUIManager.instance.gameObject.activeInHierarchy) 
        {
            Close();
        }
	}

	public void Open()
    {
        // Toggles only the root object; whichever layout child was last active stays as it was
        // until ShowConfirm hides them all.
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    #region Implementation

    /// <summary>
    /// Confirm action for OpenConfirm_NotEnoughBioBits: it closes the crate details panel first if
    /// it is open, then opens the shop scrolled to the BioBits header.
    /// </summary>
    private void OpenShopNotEnoughBioBits()
    {
        if(CrateDetailsUIManager.instance.gameObject.activeInHierarchy)
        {
            CrateDetailsUIManager.instance.Close();
        }

        ShopUIManager.instance.Open(ShopUIManager.ScrollHeader.BioBits);
    }

    /// <summary>
    /// Confirm action for OpenConfirm_SpecialBundle, opening the shop at the Specials header.
    /// </summary>
    private void OpenShopToSpecials()
    {
        ShopUIManager.instance.Open(ShopUIManager.ScrollHeader.Specials);
    }

    /// <summary>
    /// Reacts to a beast unlock click; the caller's function is passed through unchanged, so the
    /// beast screen decides what a YES does, and the price shown is the beast's price.
    /// </summary>
    private void HandleClick_BeastSelect_UnlockBeast (EpicButtonAvatar beastAvatar, ConfirmLayout_Default.ConfirmFunction function)
    {
        // Default-layout arguments run in this order: icon type, icon, background style, title,
        // message, extra line, price, confirm action, confirm label, cancel label.
        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.XLarge,
            beastAvatar.colorHead,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Unlock " + beastAvatar.beastData.beastName,
            "Are you sure you want to \nunlock " + beastAvatar.beastData.beastName + "?",
            string.Empty,
            beastAvatar.beastData.price, 
            function,
            "YES",
            "NO" 
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    /// <summary>
    /// Buying a serum shows its description and its price.
    /// </summary>
    private void HandleClick_WaveOver_BuySerum (EpicButtonSerum btnSerum, ConfirmLayout_Default.ConfirmFunction function)
    {
        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Large,
            btnSerum.spriteSerum,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Buy " + btnSerum.serum.name,
            btnSerum.serum.description,
            string.Empty,
            btnSerum.serum.price,
            function,
            "YES",
            "NO"
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    /// <summary>
    /// Using a serum passes 0 as the price and puts the stock in the extra line, e.g. an
    /// inventoryCount of 3 gives "3 left in inventory.".
    /// </summary>
    private void HandleClick_WaveOver_UseSerum (EpicButtonSerum btnSerum, ConfirmLayout_Default.ConfirmFunction function)
    {
        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Large,
            btnSerum.spriteSerum,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Use " + btnSerum.serum.name,
            btnSerum.serum.description,
            btnSerum.serum.inventoryCount + " left in inventory.",
            0,
            function,
            "YES",
            "NO"
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    /// <summary>
    /// Replacing a challenge shows that challenge's icon and description, priced at the fixed
    /// ChallengeManager.BioBits_To_Replace_Challenge.
    /// </summary>
    private void HandleClick_ChallengeRecord_Replace (ChallengeUIRecord challengeRecord, ConfirmLayout_Default.ConfirmFunction function)
    {
        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Challenge,
            challengeRecord.iconChallenge.sprite,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Replace challenge?",
            challengeRecord.challenge.GetDescription(),
            string.Empty,
            ChallengeManager.BioBits_To_Replace_Challenge,
            function,
            "YES",
            "NO"
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    /// <summary>
    /// Raised by the tutorial; the Stars icon type is given a null sprite, and the buttons read
    /// "Rate" and "Not Now" instead of YES and NO.
    /// </summary>
    private void HandleEvent_Tutorial_RateGame (ConfirmLayout_Default.ConfirmFunction function)
    {
        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Stars,
            null,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Rate BioBeasts 5 Stars?",
            "Ratings help us out a lot! Please rate BioBeasts 5 stars if you've enjoyed playing!",
            string.Empty,
            0,
            function,
            "Rate",
            "Not Now" 
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    #endregion



    public void OpenConfirm_Survival(ConfirmLayout_Default.ConfirmFunction function)
    {
        // The message stays empty, so only the title and the Survival_BioBits_Price are shown.
        string message = string.Empty;

        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Small,
            GlobalSpriteManager.instance.spriteQuestion,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Play Survival Mode?",
            message,
            string.Empty,
            EpicConstants.Survival_BioBits_Price,
            function, 
            "YES",
            "NO" 
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    /// <summary>
    /// Cloud-save arguments: background, title, icon, then device BioBits, beast count, mutation
    /// count and timestamp, the arrow direction, the same four cloud values, a message, the confirm
    /// action and two labels; the four cloud methods differ only in background, title, icon, arrow
    /// and message.
    /// </summary>
    public void OpenConfirm_LoadFromCloud (SavedGameMetaData deviceSave, SavedGameMetaData cloudSave, ConfirmLayout_CloudSave.ConfirmFunction function)
    {
        ConfirmLayout_CloudSave_Params confirmParams = new ConfirmLayout_CloudSave_Params
        (
            ConfirmLayout_CloudSave.BackgroundStyle.Normal,
            "Recover Cloud data?",
            GlobalSpriteManager.instance.spriteRecoverFromCloud,
            EpicUtils.AddCommas(deviceSave.biobits),
            deviceSave.beastCount.ToString(),
            deviceSave.mutationCount.ToString(),
            deviceSave.localTimeStamp,
            ConfirmLayout_CloudSave.ArrowDirection.Left,
            EpicUtils.AddCommas(cloudSave.biobits),
            cloudSave.beastCount.ToString(),
            cloudSave.mutationCount.ToString(), 
            cloudSave.localTimeStamp,
            "This will overwrite your Device data with data loaded from the Cloud.",
            function,
            "YES",
            "NO" 
        );

        ShowConfirm(ConfirmLayoutStyle.Style_CloudSave, confirmParams);
    }

    public void OpenConfirm_LoadFromCloudWarning (SavedGameMetaData deviceSave, SavedGameMetaData cloudSave, ConfirmLayout_CloudSave.ConfirmFunction function)
    {
        // Same comparison as OpenConfirm_LoadFromCloud, but with the Error background and a
        // stronger message, for when some device data is better.
        ConfirmLayout_CloudSave_Params confirmParams = new ConfirmLayout_CloudSave_Params
        (
            ConfirmLayout_CloudSave.BackgroundStyle.Error,
            "Confirm recover Cloud data?",
            GlobalSpriteManager.instance.spriteRecoverFromCloud,
            EpicUtils.AddCommas(deviceSave.biobits),
            deviceSave.beastCount.ToString(),
            deviceSave.mutationCount.ToString(),
            deviceSave.localTimeStamp,
            ConfirmLayout_CloudSave.ArrowDirection.Left,
            EpicUtils.AddCommas(cloudSave.biobits),
            cloudSave.beastCount.ToString(),
            cloudSave.mutationCount.ToString(), 
            cloudSave.localTimeStamp,
            "Some of your Device data is better. Are you sure you want to overwrite your Device data?",
            function,
            "YES",
            "NO" 
        );

        ShowConfirm(ConfirmLayoutStyle.Style_CloudSave, confirmParams);
    }

    public void OpenConfirm_SaveToCloud (SavedGameMetaData deviceSave, SavedGameMetaData cloudSave, ConfirmLayout_CloudSave.ConfirmFunction function)
    {
        // Saving points the arrow Right, where loading points it Left, and uses the save-to-cloud
        // icon.
        ConfirmLayout_CloudSave_Params confirmParams = new ConfirmLayout_CloudSave_Params
        (
            ConfirmLayout_CloudSave.BackgroundStyle.Normal,
            "Save to Cloud?",
            GlobalSpriteManager.instance.spriteSaveToCloud,
            EpicUtils.AddCommas(deviceSave.biobits),
            deviceSave.beastCount.ToString(),
            deviceSave.mutationCount.ToString(),
            deviceSave.localTimeStamp,
            ConfirmLayout_CloudSave.ArrowDirection.Right,
            EpicUtils.AddCommas(cloudSave.biobits),
            cloudSave.beastCount.ToString(),
            cloudSave.mutationCount.ToString(), 
            cloudSave.localTimeStamp,
            "This will overwrite your Cloud data with data from this Device.",
            function,
            "YES",
            "NO" 
        );

        ShowConfirm(ConfirmLayoutStyle.Style_CloudSave, confirmParams);
    }

    public void OpenConfirm_SaveToCloudWarning (SavedGameMetaData deviceSave, SavedGameMetaData cloudSave, ConfirmLayout_CloudSave.ConfirmFunction function)
    {
        // Error-background variant of OpenConfirm_SaveToCloud, for when some cloud data is better.
        ConfirmLayout_CloudSave_Params confirmParams = new ConfirmLayout_CloudSave_Params
        (
            ConfirmLayout_CloudSave.BackgroundStyle.Error,
            "Confirm save to Cloud?",
            GlobalSpriteManager.instance.spriteSaveToCloud,
            EpicUtils.AddCommas(deviceSave.biobits),
            deviceSave.beastCount.ToString(),
            deviceSave.mutationCount.ToString(),
            deviceSave.localTimeStamp,
            ConfirmLayout_CloudSave.ArrowDirection.Right,
            EpicUtils.AddCommas(cloudSave.biobits),
            cloudSave.beastCount.ToString(),
            cloudSave.mutationCount.ToString(), 
            cloudSave.localTimeStamp,
            "Some of your Cloud data is better. Are you sure you want to overwrite your Cloud data?",
            function,
            "YES",
            "NO" 
        );

        ShowConfirm(ConfirmLayoutStyle.Style_CloudSave, confirmParams);
    }

    /// <summary>
    /// Takes no callback: YES always runs OpenShopNotEnoughBioBits. The required amount is
    /// formatted with EpicUtils.AddCommas, and the price slot is 0.
    /// </summary>
    public void OpenConfirm_NotEnoughBioBits(int biobitsNeeded)
    {
        string message = "You need " + EpicUtils.AddCommas(biobitsNeeded) + " BioBits.\nOpen the BioBits Shop?";

        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Small,
            GlobalSpriteManager.instance.spriteBioBit,
            ConfirmLayout_Default.BackgroundStyle.Error,
            "Not Enough BioBits!",
            message,
            string.Empty,
            0,
            OpenShopNotEnoughBioBits,
            "YES",
            "NO" 
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    public void OpenConfirm_PlayMaxBatteries (ConfirmLayout_Default.ConfirmFunction function)
    {
        // The inline sprite tag is placed straight into the message text, ahead of the word
        // Batteries.
        string inlineBattery = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Battery_Tutorial);
        string message = "Are you sure you'd like to play without using your " + inlineBattery + "Batteries first?";

        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Small,
            GlobalSpriteManager.instance.spriteCaution,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Batteries Maxed!",
            message,
            string.Empty,
            0,
            function,
            "YES",
            "NO"
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    /// <summary>
    /// YES calls GameManager.instance.QuitGame directly; the Error background and empty message
    /// leave only the title.
    /// </summary>
    public void OpenConfirm_Quit()
    {
        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Small,
            GlobalSpriteManager.instance.spriteQuestion,
            ConfirmLayout_Default.BackgroundStyle.Error,
            "Exit BioBeasts?",
            string.Empty,
            string.Empty,
            0,
            GameManager.instance.QuitGame,
            "YES",
            "NO"
        );
            
        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }
    /// <summary>
    /// The offer text goes in the extra line rather than the message, combining an inline BioBit
    /// sprite, the bundle's BioBits value from PurchaseManager and a gold-coloured "LIMITED TIME".
    /// </summary>
    public void OpenConfirm_SpecialBundle()
    {
        //Frost King Skin + BioBits + Quantum Boss Crate
        //On sale for a LIMITED TIME!
        string spriteBioBit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit);
        string formattedBioBitQty = EpicUtils.AddCommas(PurchaseManager.Non_Consumable_Frost_King_Bundle_BioBits_Value);

        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.XLarge,
            GlobalSpriteManager.instance.spriteSpecialBundle_Title,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "SPECIAL OFFER!",
            string.Empty,
            "Get the exclusive Frost King Skin, " + spriteBioBit + formattedBioBitQty + ", and a Quantum Crate for a " + EpicUtils.AddTextColor("LIMITED TIME", EpicConstants.Gold) + "!",
            0,
            OpenShopToSpecials,
            "Open Shop",
            "Not Now"
        );
            
        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    /// <summary>
    /// Same shape as OpenConfirm_Quit, but the caller supplies the confirm action.
    /// </summary>
    public void OpenConfirmGiveUp(ConfirmLayout_Default.ConfirmFunction function)
    {
        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Small,
            GlobalSpriteManager.instance.spriteQuestion,
            ConfirmLayout_Default.BackgroundStyle.Error,
            "Really Quit?",
            string.Empty,
            string.Empty,
            0,
            function,
            "YES",
            "NO"
        );
            
        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    /// <summary>
    /// The resume layout gets only an avatar, a title and a message built from the blob's
    /// difficulty and wave; no callback is passed in these params.
    /// </summary>
    public void OpenConfirmResumeGame(BattleSaveBlob blob)
    {
        Sprite avatar = GlobalSpriteManager.instance.GetBeastHeadSpriteByType((blob.beastType));

        ConfirmLayout_ResumeGame_Params confirmParams = new ConfirmLayout_ResumeGame_Params
        (
            avatar,
            "Continue Escape?",
            "Continue your escape on " + blob.difficulty + " Wave " + blob.wave + "?"
        );

        ShowConfirm(ConfirmLayoutStyle.Style_ResumeGame, confirmParams);
    }

    public void OpenConfirmUpgradeMutation (Mutation mutation, ConfirmLayout_Default.ConfirmFunction function)
    {
        // Level 0 means not yet unlocked: at level 0 the title is "Unlock X?", while at level 2 it
        // becomes "Level Up X" and the message asks to upgrade "to Level 3?"; the price is
        // mutation.priceForNextLevel.
        string title = (mutation.currentLevel == 0) ? "Unlock " + mutation.name + "?" : "Level Up " + mutation.name;
        string message = (mutation.currentLevel == 0) ? "Are you sure you want to unlock " + mutation.name + "?" : "Upgrade " + mutation.name + "\nto Level " + (mutation.currentLevel + 1) + "?";

        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Large,
            GlobalSpriteManager.instance.spriteQuestion,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            title,
            message,
            string.Empty,
            mutation.priceForNextLevel,
            function,
            "YES",
            "NO"
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    public void OpenConfirmSaveAndQuit (ConfirmLayout_Default.ConfirmFunction function)
    {
        string message = "Would you like to save your progress and return to the menu?";

        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Small,
            GlobalSpriteManager.instance.spriteQuestion,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Save and Quit?",
            message,
            string.Empty,
            0,
            function,
            "YES",
            "NO"
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    public void OpenConfirmContinueSave (BattleSaveBlob blob, ConfirmLayout_Default.ConfirmFunction function)
    {
        // The blob's beast type, wave and difficulty are concatenated directly into the question.
        string message = "Continue as " + blob.beastType + " from wave " + blob.wave + " on " + blob.difficulty + "?";

        ConfirmLayout_Default_Params confirmParams = new ConfirmLayout_Default_Params
        (
            ConfirmLayout_Default.IconType.Small,
            GlobalSpriteManager.instance.spriteQuestion,
            ConfirmLayout_Default.BackgroundStyle.Normal,
            "Load previous game?",
            message,
            string.Empty,
            0,
            function,
            "YES",
            "NO"
        );

        ShowConfirm(ConfirmLayoutStyle.Style_Default, confirmParams);
    }

    #region Misc

    private void ShowConfirm (ConfirmLayoutStyle confirmLayoutStyle, ConfirmLayoutParams confirmLayoutParams)
    {
        // Hiding every layout first ensures only the chosen one is visible. Open then reactivates
        // the root, because Close or Start may have left it inactive.
        HideAllLayouts();
        Open();

        GameObject confirmLayoutObject = GetLayoutObject(confirmLayoutStyle);
        confirmLayoutObject.SetActive(true);
        _activeConfirmLayout = confirmLayoutObject.GetComponent<ConfirmLayout>();
        // Setup runs after SetActive(true), so the layout is already active when it receives its
        // params; a missing ConfirmLayout component makes this throw.
        _activeConfirmLayout.SetupConfirmLayoutParams(confirmLayoutParams);
    }

    private GameObject GetLayoutObject (ConfirmLayoutStyle confirmLayoutStyle)
    {
        int layoutIndex = (int) confirmLayoutStyle;
        // The enum value is used directly as the list index, so a list shorter than the enum
        // throws ArgumentOutOfRangeException.
        return confirmLayoutList[layoutIndex];
    }
    
    private void HideAllLayouts()
    {
        foreach(GameObject go in confirmLayoutList)
        {
            go.SetActive(false);
        }

        // Cleared so no hidden layout stays recorded as the active one.
        _activeConfirmLayout = null;
    }

    #endregion

    /// <summary>
    /// Value order must match confirmLayoutList order.
    /// </summary>
    public enum ConfirmLayoutStyle
    {
        Style_Default,
        Style_CloudSave,
        Style_ResumeGame
    }
}
