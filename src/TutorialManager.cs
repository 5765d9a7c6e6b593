/*
 * Decides which one-time in-game tutorial or rating prompt to show on each screen, and plays the
 * chosen tutorial as a chain of notifications. Each public Show method checks a shared table of
 * tutorials already shown and, for some tutorials, the completed-run count, then passes at most
 * one choice to ShowTutorial. ShowTutorial marks the tutorial as shown before it starts the chain,
 * so a step can call a Show method again without repeating itself. Each step names the next step
 * as its close callback, and a null callback ends the chain. The shown table and the last rating
 * run are loaded from the save blob event and read back through GetTutorialStatus and
 * lastRunRatingPopup.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Serum tutorial waits until the player has at least this many completed runs.
    /// </summary>
    private const int Runs_Required_Serum_Use = 2;
    /// <summary>
    /// Cloud-save tutorial waits for at least this many completed runs, and only if no cloud save
    /// exists yet.
    /// </summary>
    private const int Runs_Required_Cloud_Save = 12;
    /// <summary>
    /// Bundle-info prompt waits for at least this many completed runs.
    /// </summary>
    private const int Runs_Required_Bundle_Info = 15;
    /// <summary>
    /// Normal gap, in completed runs, between rating prompts. With lastRunRatingPopup 5, the prompt
    /// becomes eligible at 20 completed runs (20 - 5 = 15).
    /// </summary>
    private const int Runs_Between_Rating_Popups = 15;
    /// <summary>
    /// Shorter gap used while a difficulty unlock is pending. With lastRunRatingPopup 16, it is met
    /// at 21 completed runs (21 - 16 = 5).
    /// </summary>
    private const int Runs_Between_Rating_Popups_Victory = 5;
    #endregion

    #region Private Members
    /// <summary>
    /// Set from outside when a difficulty has just been unlocked. It is cleared in Difficulty_Part1
    /// when that tutorial starts, and it blocks the press-play tutorial while set.
    /// </summary>
    private bool _shouldShowDifficultyUnlock = false;
    /// <summary>
    /// Completed-run count at the last rating prompt. int.MaxValue after the player confirms
    /// rating, so the run-gap subtraction stays negative from then on.
    /// </summary>
    private int _lastRunRatingPopup = 0;
    /// <summary>
    /// Keyed by tutorial. A missing key counts as not shown, and a key may also hold false after a
    /// save is loaded.
    /// </summary>
    private Dictionary<Tutorial, bool> _wasTutorialShown;
    /// <summary>
    /// Set in Awake, so it holds whichever component woke last.
    /// </summary>
    private static TutorialManager _instance; // Static instance
    #endregion

    #region Tutorial Enumerators
    /// <summary>
    /// Explicit values matter because GetTutorialStatus and the save handler convert to and from
    /// int. Renumbering a member would remap saved progress.
    /// </summary>
    public enum Tutorial {
        None = -1,
        StartGame = 0,
        BeastPower = 1,
        Combo = 2,
        Rampage = 3,
        MutationSelect = 4,
        GameOverDefeat = 5,
        MutationUpgrade = 6,
        ExitShop = 7,
        PressPlay = 8,
        MutationUnlock = 9,
        BeastUnlock = 10,
        SerumUse = 11,
        SerumBuy = 12,
        Difficulty = 13,
        GoToShop = 14,
        GameOverVictory = 15,
        GameOverMutationUnlock = 16,
        MutationEquip = 17,
        Batteries = 18,
        Crate = 19,
        CloudSave = 20,
        NuclearBundle = 21,
        CrateOpen = 22,
        SpecialBundle = 23,
    }
    #endregion

    #region Events
    /// <summary>
    /// Raised by SetTutorialAsShown only when a tutorial goes from not shown to shown.
    /// </summary>
    public delegate void TutorialEvent();
    public static TutorialEvent onTutorialShownEvent = null;

    /// <summary>
    /// Raised by ShowRateGame with ConfirmRateGame as the function to run if the player accepts. If
    /// nothing is subscribed, no prompt appears but the run is still recorded.
    /// </summary>
    public delegate void RateGameConfirmEvent(ConfirmLayout_Default.ConfirmFunction function);
    public static RateGameConfirmEvent onRateGameConfirmEvent = null;

    /// <summary>
    /// Raised on every write to lastRunRatingPopup, including the write made while loading a save
    /// blob.
    /// </summary>
    public delegate void SaveRateGameEvent();
    public static SaveRateGameEvent onSaveRateGame = null;
    #endregion

    #region Property Handlers
    public static TutorialManager instance { get { return _instance; } }
    public bool shouldShowDifficultyUnlock { get { return _shouldShowDifficultyUnlock; } set { _shouldShowDifficultyUnlock = value; } }
    /// <summary>
    /// Every assignment raises onSaveRateGame, even when the value does not change.
    /// </summary>
    public int lastRunRatingPopup { get { return _lastRunRatingPopup; } set { _lastRunRatingPopup = value; if (onSaveRateGame != null) { onSaveRateGame(); } } }
    #endregion

    #region Instance Methods
    /// <summary>
    /// The table must exist before any Show method or the save event runs, because each of them
    /// reads it.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        _wasTutorialShown = new Dictionary<Tutorial, bool>();
        // Loaded tutorial state and rating run arrive through this handler instead of being read
        // here.
        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
    }

    #region Beast Select
    /// <summary>
    /// Shows at most one item per call, picked in this order: batteries, mutation equip, difficulty
    /// unlock, cloud save, rating prompt, bundle info. All conditions are computed first, but the
    /// else-if chain means the earlier tutorial wins and later ones wait for a later call.
    /// </summary>
    public void ShowBeastSelectTutorial()
    {
        bool shouldTestBatteries = !WasTutorialShown(Tutorial.Batteries);
        // Needs the beast currently selected in the beasts UI to allow equipping mutations.
        bool shouldTestMutationEquip = !WasTutorialShown(Tutorial.MutationEquip) && BeastsUIManager.instance.selectedBeastData.canEquipMutations;
        bool shouldTestCloudSave = !WasTutorialShown(Tutorial.CloudSave) && !SaveManager.instance.DoesCloudSaveExist() && PlayerManager.instance.completedRuns >= Runs_Required_Cloud_Save;
        // The prompt is due once the runs since the last prompt reach the normal gap. After
        // ConfirmRateGame the difference is negative, so it never becomes due again.
        bool shouldShowRateGamePopup = PlayerManager.instance.completedRuns - lastRunRatingPopup >= Runs_Between_Rating_Popups;
        // While a difficulty unlock is pending, the smaller victory gap is enough to flag the
        // prompt as due.
        if (shouldShowDifficultyUnlock && (PlayerManager.instance.completedRuns - lastRunRatingPopup >= Runs_Between_Rating_Popups_Victory))
        {
            shouldShowRateGamePopup = true;
        }
        // Uses the SpecialBundle flag, which is the tutorial ShowTutorial maps to
        // BundleInfo_Part1.
        bool shouldTestBundleInfo = !WasTutorialShown(Tutorial.SpecialBundle) && PlayerManager.instance.completedRuns >= Runs_Required_Bundle_Info;
        if (shouldTestBatteries)
        {
            ShowTutorial(Tutorial.Batteries);
        }
        else if (shouldTestMutationEquip)
        {
            ShowTutorial(Tutorial.MutationEquip);
        }
        else if (shouldShowDifficultyUnlock)
        {
            ShowTutorial(Tutorial.Difficulty);
        }
        else if (shouldTestCloudSave)
        {
            ShowTutorial(Tutorial.CloudSave);
        }
        else if (shouldShowRateGamePopup)
        {
            ShowRateGame();
        }
        else if (shouldTestBundleInfo)
        {
            ShowTutorial(Tutorial.SpecialBundle);
        }
    }
    #endregion

    #region Battery/Crate Panels
    /// <summary>
    /// Shown only once. Crate_Part1 inside it grants the batteries the crate steps rely on.
    /// </summary>
    public void ShowCrateTutorial()
    {
        bool shouldShowCrate = !WasTutorialShown(Tutorial.Crate);
        if (shouldShowCrate)
        {
            ShowTutorial(Tutorial.Crate);
        }
    }

    public void ShowCrateOpenTutorial()
    {
        bool shouldShowCrateOpen = !WasTutorialShown(Tutorial.CrateOpen);
        if (shouldShowCrateOpen)
        {
            ShowTutorial(Tutorial.CrateOpen);
        }
    }
    #endregion

    #region Mutation Select
    /// <summary>
    /// At most one tutorial per call. The serum tutorial can appear only on a later call, after the
    /// mutation-select tutorial is marked shown and at least Runs_Required_Serum_Use runs are
    /// completed.
    /// </summary>
    public void ShowMutationSelectTutorial()
    {
        bool shouldShowMutationSelect = !WasTutorialShown(Tutorial.MutationSelect);
        bool shouldShowSerumUse = !WasTutorialShown(Tutorial.SerumUse) && PlayerManager.instance.completedRuns >= Runs_Required_Serum_Use;
        if (shouldShowMutationSelect)
        {
            ShowTutorial(Tutorial.MutationSelect);
        }
        else if (shouldShowSerumUse)
        {
            ShowTutorial(Tutorial.SerumUse);
        }
    }
    #endregion

    #region Start Game
    public void ShowStartGameTutorial()
    {
        bool shouldShowStartGame = !WasTutorialShown(Tutorial.StartGame);
        if (shouldShowStartGame)
        {
            ShowTutorial(Tutorial.StartGame);
        }
    }
    #endregion

    #region Press Play
    /// <summary>
    /// Requires the crate-open tutorial to have been seen and no difficulty unlock pending.
    /// Difficulty_Part1 clears that flag before it chains here, so this call can succeed right
    /// after the unlock screen.
    /// </summary>
    public void ShowPressPlayTutorial()
    {
        bool shouldShowPressPlay = !WasTutorialShown(Tutorial.PressPlay) && !shouldShowDifficultyUnlock && WasTutorialShown(Tutorial.CrateOpen);
        if (shouldShowPressPlay)
        {
            ShowTutorial(Tutorial.PressPlay);
        }
    }
    #endregion

    #region Beast Power
    public void ShowBeastPowerTutorial()
    {
        bool shouldShowBeastPower = !WasTutorialShown(Tutorial.BeastPower);
        if (shouldShowBeastPower)
        {
            ShowTutorial(Tutorial.BeastPower);
        }
    }
    #endregion

    #region Defeat
    public void ShowDefeatTutorial()
    {
        bool shouldShowDefeat = !WasTutorialShown(Tutorial.GameOverDefeat);
        if (shouldShowDefeat)
        {
            ShowTutorial(Tutorial.GameOverDefeat);
        }
    }
    #endregion

    #region Victory
    public void ShowVictoryTutorial()
    {
        bool shouldShowVictory = !WasTutorialShown(Tutorial.GameOverVictory);
        if (shouldShowVictory)
        {
            ShowTutorial(Tutorial.GameOverVictory);
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// When the debug switch is set, the method returns before marking, so the tutorial stays
    /// unshown and can appear later once the switch is off.
    /// </summary>
    private void ShowTutorial(Tutorial tutorial)
    {
        if (EpicDebug.Disable_Tutorial_Notifications)
        {
            return;
        }

        // Set to shown!
        SetTutorialAsShown(tutorial);

        // Start the splash screens for this tutorial!
        switch (tutorial)
        {
            case Tutorial.StartGame:
                StartGame_Part1();
                break;
            case Tutorial.BeastPower:
                BeastPower_Part1();
                break;
            case Tutorial.Difficulty:
                Difficulty_Part1();
                break;
            case Tutorial.MutationSelect:
                MutationSelect_Part1();
                break;
            case Tutorial.GameOverDefeat:
                Defeat_Part1();
                break;
            case Tutorial.GameOverVictory:
                Victory_Part1();
                break;
            case Tutorial.SerumUse:
                SerumUse_Part1();
                break;
            case Tutorial.MutationEquip:
                MutationEquip_Part1();
                break;
            case Tutorial.Batteries:
                Batteries_Part1();
                break;
            case Tutorial.Crate:
                Crate_Part1();
                break;
            case Tutorial.CrateOpen:
                CrateOpen_Part1();
                break;
            case Tutorial.CloudSave:
                CloudSave_Part1();
                break;
            case Tutorial.SpecialBundle:
                BundleInfo_Part1();
                break;
            case Tutorial.PressPlay:
                PressPlay_Part1();
                break;
        }
    }
    #endregion
    #endregion

    #region Public Methods
    /// <summary>
    /// Records the current run before raising the event. Whether or not the player accepts, the
    /// next prompt waits another full gap.
    /// </summary>
    public void ShowRateGame()
    {
        lastRunRatingPopup = PlayerManager.instance.completedRuns;
        if (onRateGameConfirmEvent != null)
        {
            onRateGameConfirmEvent(ConfirmRateGame);
        }
    }

    /// <summary>
    /// Storing int.MaxValue makes completedRuns minus this value negative for any non-negative run
    /// count, so neither gap check in ShowBeastSelectTutorial passes again.
    /// </summary>
    public void ConfirmRateGame()
    {
        lastRunRatingPopup = int.MaxValue;
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.beastgame");
    }

    /// <summary>
    /// TryGetValue returns false for a missing key and leaves result false, so both a missing key
    /// and a stored false read as not shown.
    /// </summary>
    public bool WasTutorialShown(Tutorial tutorial)
    {
        bool result;
        return (_wasTutorialShown.TryGetValue(tutorial, out result) && result);
    }

    /// <summary>
    /// True once either end-of-run tutorial has been marked, whichever came first.
    /// </summary>
    public bool HasSeenEndOfGame()
    {
        return WasTutorialShown(Tutorial.GameOverDefeat) || WasTutorialShown(Tutorial.GameOverVictory);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Covers three cases: already true does nothing and raises no event, stored false is flipped
    /// to true, and a missing key is added. Only the last two raise onTutorialShownEvent.
    /// </summary>
    private void SetTutorialAsShown(Tutorial tutorial)
    {
        bool wasShown;
        if (_wasTutorialShown.TryGetValue(tutorial, out wasShown))
        {
            if (wasShown)
            {
                return;
            }
            _wasTutorialShown[tutorial] = true;
        }
        else
        {
            _wasTutorialShown.Add(tutorial, true);
        }
        if (onTutorialShownEvent != null)
        {
            onTutorialShownEvent();
        }
    }
    #endregion

    #region Save Manager
    /// <summary>
    /// Builds a new dictionary with enum keys converted to int, so the caller gets a copy that
    /// later marks do not change. False entries loaded from a save are included.
    /// </summary>
    public Dictionary<int, bool> GetTutorialStatus()
    {
        Dictionary<int, bool> tutorialStatus = new Dictionary<int, bool>();
        foreach (Tutorial t in _wasTutorialShown.Keys)
        {
            tutorialStatus.Add((int)t, _wasTutorialShown[t]);
        }
        return tutorialStatus;
    }

    /// <summary>
    /// Merges the save into the current table: saved keys overwrite, keys absent from the save keep
    /// their current value. Any saved int is cast to Tutorial without a range check.
    /// </summary>
    private void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob saveBlob)
    {
        // Goes through the property, so loading also raises onSaveRateGame.
        lastRunRatingPopup = saveBlob.lastRunRatingPopup;
        Dictionary<int, bool> savedStatus = saveBlob.tutorialStatus;
        foreach (int key in savedStatus.Keys)
        {
            _wasTutorialShown[(Tutorial)key] = savedStatus[key];
        }
    }
    #endregion

    #region Scripted Events
    #region Start Game
    /// <summary>
    /// Each opening step shows a simple notification that runs the next part when closed, which
    /// chains the intro steps.
    /// </summary>
    private void StartGame_Part1()
    {
        string text = "Hi! I'm <color=orange>Plink</color>! I'm programmed to keep Beasts in this lab locked up...";
        NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Happy, "Tap To Continue"), StartGame_Part2);
    }

    private void StartGame_Part2()
    {
        string text = "But I hate the cruelty here, so I'll help you escape instead!";
        NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Angry, "Tap To Continue"), StartGame_Part3);
    }

    /// <summary>
    /// Last step of the start-game chain. It points at the upper-left battle button, closes on
    /// pointer down and has no callback.
    /// </summary>
    private void StartGame_Part3()
    {
        string text = "I've lowered your cell's security. Attack to weaken the walls!";
        NotificationUIManager.instance.ShowNotification(BattleControlsUIManager.instance.btnUpperLeft.gameObject, BattleControlsUIManager.instance.btnUpperLeft,
            NotificationUIManager.ArrowStyle.Above,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(false, text, new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Neutral, string.Empty),
            null,
            NotificationUIManager.NotificationCloseMode.PointerDown,
            true);
    }
    #endregion

    #region Beast Power
    /// <summary>
    /// One step, pointing at the beast-power button, that closes on pointer down.
    /// </summary>
    private void BeastPower_Part1()
    {
        string text = "Use your <color=orange>Beast Power</color> to destroy the cell, and get ready for more enemies!";
        NotificationUIManager.instance.ShowNotification(BattleControlsUIManager.instance.btnBeastPower.gameObject, BattleControlsUIManager.instance.btnBeastPower,
            NotificationUIManager.ArrowStyle.Above,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(false, text, new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Neutral, string.Empty),
            null,
            NotificationUIManager.NotificationCloseMode.PointerDown,
            true);
    }
    #endregion

    #region Difficulty
    /// <summary>
    /// Clears the pending-unlock flag first, so ShowPressPlayTutorial, chained when this screen
    /// closes, is not blocked by it.
    /// </summary>
    private void Difficulty_Part1()
    {
        shouldShowDifficultyUnlock = false;
        string textScrap = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Scrap_Tutorial, false);
        string textBiobits = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_Tutorial, false);
        string beastName = BeastsUIManager.instance.selectedBeastData.beastName;
        Sprite head = BeastsUIManager.instance.selectedAvatar.colorHead;
        // Text comes from the difficulty the selected beast has unlocked.
        EpicConstants.Difficulty difficultyToUnlock = BeastsUIManager.instance.selectedBeastData.difficultyUnlocked;
        string title = "Congratulations!";
        string subtitle = string.Empty;
        string body = string.Empty;
        // Only Hard and Survival have text. Any other value shows the title with empty subtitle
        // and body.
        if (difficultyToUnlock == EpicConstants.Difficulty.Hard)
        {
            subtitle = "Hard Unlocked!";
            body += "1.5x " + textScrap + "Scrap and " + textBiobits + "BioBits!\n";
            body += "New levels!\n";
            body += "New bots!\n";
            body += "Enemy Upgrades!\n";
        }
        else if (difficultyToUnlock == EpicConstants.Difficulty.Survival)
        {
            subtitle = "Insane + Survival Unlocked!";
            body += "2x " + textScrap + "Scrap and " + textBiobits + "BioBits!\n";
            body += "Randomized Bots!\n";
            body += "Infinite Survival waves!\n";
            body += "Top the Leaderboards!\n";
        }

        // Closing this screen calls ShowPressPlayTutorial, which shows nothing unless the
        // crate-open tutorial was already seen.
        NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_DifficultyUnlocked,
            new Layout_DifficultyUnlocked_Params(title, beastName, head, subtitle, body), ShowPressPlayTutorial);
    }
    #endregion

    #region Mutation Select
    /// <summary>
    /// First of three chained steps on the wave-over screen, anchored to the mutation options
    /// panel.
    /// </summary>
    private void MutationSelect_Part1()
    {
        string textMutation = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_Tutorial, false);
        string text = "After each wave I'll bring " + textMutation + "<color=orange>Mutations</color>, which grant special powers to help you escape!";
        NotificationUIManager.instance.ShowNotification(WaveOverUIManager.instance.panelMutateOptions.gameObject, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.25f), Layout_PlinkChat.PlinkEmotion.Happy, "Tap To Continue"),
            MutationSelect_Part2,
            NotificationUIManager.NotificationCloseMode.None,
            false);
    }

    private void MutationSelect_Part2()
    {
        NotificationUIManager.instance.ShowNotification(null, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "You can pick <color=orange>one per wave</color>, and they will <color=orange>change</color> every time.", new Vector2(0f, -0.25f),
                Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"), MutationSelect_Part3, NotificationUIManager.NotificationCloseMode.Click, true);
    }

    /// <summary>
    /// Ends the chain with a null callback.
    /// </summary>
    private void MutationSelect_Part3()
    {
        string textMutation = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_Tutorial, false);
        string text = "Pick a " + textMutation + "<color=orange>Mutation</color> before more bots show up!";
        NotificationUIManager.instance.ShowNotification(null, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.25f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            null,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }
    #endregion

    #region Defeat
    /// <summary>
    /// Defeat chain: message, currency explanation, then highlight the continue button.
    /// </summary>
    private void Defeat_Part1()
    {
        string text = "Oh no! You were recaptured! That's okay, we'll try another escape soon.";
        NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.55f), Layout_PlinkChat.PlinkEmotion.Sad, "Tap To Continue"), Defeat_Part2);
    }

    /// <summary>
    /// The Scrap-to-BioBits explanation is shared with the victory chain. If the victory tutorial
    /// was already seen, the chain stops here and parts 3 and 4 never run.
    /// </summary>
    private void Defeat_Part2()
    {
        if (WasTutorialShown(Tutorial.GameOverVictory))
        {
            return;
        }
        string textScrap = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Scrap_Tutorial, false);
        string textBit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_Tutorial, false);
        string text = "Meanwhile, I've turned all the " + textScrap + "<color=orange>Scrap</color> you collected into spendable " + textBit + "<color=orange>BioBits</color>!";
        NotificationUIManager.instance.ShowNotification(GameOverUIManager.instance.textBioBits.gameObject, null,
            NotificationUIManager.ArrowStyle.Above,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.55f), Layout_PlinkChat.PlinkEmotion.Excited, "Tap To Continue"),
            Defeat_Part3,
            NotificationUIManager.NotificationCloseMode.Click, true);
    }

    private void Defeat_Part3()
    {
        string textBit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_Tutorial, false);
        string text = textBit + "<color=orange>BioBits</color> can be used for all sorts of useful things in my lab!";
        NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.55f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"), Defeat_Part4);
    }

    /// <summary>
    /// Last defeat step. It uses the empty-disabler layout with no params so the continue button
    /// stands out, and has no callback.
    /// </summary>
    private void Defeat_Part4()
    {
        NotificationUIManager.instance.ShowNotification(GameOverUIManager.instance.btnContinue.gameObject, GameOverUIManager.instance.btnContinue,
            NotificationUIManager.ArrowStyle.Above, NotificationUIManager.LayoutStyle.Style_EmptyDisabler, null, null, NotificationUIManager.NotificationCloseMode.Click, true);
    }
    #endregion

    #region Victory
    /// <summary>
    /// Victory chain: two messages, then the same currency explanation and continue highlight as
    /// the defeat chain.
    /// </summary>
    private void Victory_Part1()
    {
        NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "Hurray!! You escaped!", new Vector2(0f, -0.5f), Layout_PlinkChat.PlinkEmotion.Excited, "Tap To Continue"), Victory_Part2);
    }

    private void Victory_Part2()
    {
        NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "I'm sad to see you go, but I'm heading back to help more Beasts escape!", new Vector2(0f, -0.5f), Layout_PlinkChat.PlinkEmotion.Sad, "Tap To Continue"), Victory_Part3);
    }

    /// <summary>
    /// Mirror of Defeat_Part2. It stops the chain if the defeat tutorial has already been seen.
    /// </summary>
    private void Victory_Part3()
    {
        if (WasTutorialShown(Tutorial.GameOverDefeat))
        {
            return;
        }
        string textScrap = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Scrap_Tutorial, false);
        string textBit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_Tutorial, false);
        string text = "To help future Beasts, I turned your " + textScrap + "<color=orange>Scrap</color> into spendable " + textBit + "<color=orange>BioBits</color>!";
        NotificationUIManager.instance.ShowNotification(GameOverUIManager.instance.textBioBits.gameObject, null,
            NotificationUIManager.ArrowStyle.Above,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.5f), Layout_PlinkChat.PlinkEmotion.Excited, "Tap To Continue"),
            Victory_Part4,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    private void Victory_Part4()
    {
        string textBit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_Tutorial, false);
        string text = textBit + "BioBits can be used for all sorts of useful things in my lab!";
        NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.5f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"), Victory_Part5);
    }

    /// <summary>
    /// Last victory step, matching Defeat_Part4.
    /// </summary>
    private void Victory_Part5()
    {
        NotificationUIManager.instance.ShowNotification(GameOverUIManager.instance.btnContinue.gameObject, GameOverUIManager.instance.btnContinue,
            NotificationUIManager.ArrowStyle.Above, NotificationUIManager.LayoutStyle.Style_EmptyDisabler, null, null, NotificationUIManager.NotificationCloseMode.Click, true);
    }
    #endregion

    #region Serum Use
    /// <summary>
    /// Opens a five-step chain on the wave-over serum panel, pointing at each serum button in turn.
    /// </summary>
    private void SerumUse_Part1()
    {
        string text = "<color=orange>Serums</color> are powerful chemicals with immediate effects!";
        NotificationUIManager.instance.ShowNotification(WaveOverUIManager.instance.btnSerumStrength.gameObject, null,
            NotificationUIManager.ArrowStyle.Left,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            SerumUse_Part2,
            NotificationUIManager.NotificationCloseMode.None, false);

        // Grant Serums
        SerumManager.instance.GetSerumById(Serum.SerumId.Heal).inventoryCount += 3;
        SerumManager.instance.GetSerumById(Serum.SerumId.Strength).inventoryCount += 3;
        SerumManager.instance.GetSerumById(Serum.SerumId.Reroll).inventoryCount += 3;
        // Refresh Serum Panel!
        WaveOverUIManager.instance.UpdateSerumPanel();
    }

    private void SerumUse_Part2()
    {
        string text = "<color=orange>Health Serums</color> restore 1 Health.";
        NotificationUIManager.instance.ShowNotification(WaveOverUIManager.instance.btnSerumHealth.gameObject, null,
            NotificationUIManager.ArrowStyle.Left,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            SerumUse_Part3,
            NotificationUIManager.NotificationCloseMode.None, false);
    }

    private void SerumUse_Part3()
    {
        string text = "<color=orange>Strength Serums</color> increase your Damage.";
        NotificationUIManager.instance.ShowNotification(WaveOverUIManager.instance.btnSerumStrength.gameObject, null,
            NotificationUIManager.ArrowStyle.Left,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            SerumUse_Part4,
            NotificationUIManager.NotificationCloseMode.None, false);
    }

    private void SerumUse_Part4()
    {
        string text = "<color=orange>Reroll Serums</color> randomize the Mutations I brought.";
        NotificationUIManager.instance.ShowNotification(WaveOverUIManager.instance.btnSerumReroll.gameObject, null,
            NotificationUIManager.ArrowStyle.Left,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            SerumUse_Part5,
            NotificationUIManager.NotificationCloseMode.None, false);
    }

    /// <summary>
    /// Ends the serum chain with a null callback.
    /// </summary>
    private void SerumUse_Part5()
    {
        NotificationUIManager.instance.ShowNotification(null, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "Use them when you're having trouble!", new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Excited, "Tap To Continue"),
            null,
            NotificationUIManager.NotificationCloseMode.Click, true);
    }
    #endregion

    #region Mutation Equip
    /// <summary>
    /// Three chained steps on the beast select screen: message, highlight of the battle-mutation
    /// button, then a closing message.
    /// </summary>
    private void MutationEquip_Part1()
    {
        string textMutation = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_Tutorial, false);
        string text = "Hey! I've learned a way to give you " + textMutation + "<color=orange>Mutations</color> before battle!";
        NotificationUIManager.instance.ShowNotification(null, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.25f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            MutationEquip_Part2,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Empty-disabler layout with no params. It only points at the battle-mutation button and moves
    /// on when clicked.
    /// </summary>
    private void MutationEquip_Part2()
    {
        NotificationUIManager.instance.ShowNotification(BeastsUIManager.instance.btnBattleMutation.gameObject, BeastsUIManager.instance.btnBattleMutation,
            NotificationUIManager.ArrowStyle.Above_07,
            NotificationUIManager.LayoutStyle.Style_EmptyDisabler,
            null,
            MutationEquip_Part3,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Ends the chain with a null callback.
    /// </summary>
    private void MutationEquip_Part3()
    {
        NotificationUIManager.instance.ShowNotification(null, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "Equip any <color=orange>unlocked Mutation</color> to begin your escape with that Mutation.", new Vector2(0f, -0.25f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            null,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }
    #endregion

    #region Batteries
    /// <summary>
    /// Three chained steps: two messages anchored on the batteries panel, then the batteries
    /// button, whose click ends the chain.
    /// </summary>
    private void Batteries_Part1()
    {
        string textBattery = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Battery_Tutorial, false);
        string text = "These are " + textBattery + "<color=orange>Batteries</color>. I collect one Battery per wave, and a bonus Battery for an escape.";
        NotificationUIManager.instance.ShowNotification(InfoHeaderUIManager.instance.panelBatteries.gameObject, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.25f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            Batteries_Part2,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    private void Batteries_Part2()
    {
        string textBattery = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Battery_Tutorial, false);
        string text = "You need " + textBattery + "<color=orange>10</color> to teleport a <color=orange>Mutation Crate</color> into the lab.";
        NotificationUIManager.instance.ShowNotification(InfoHeaderUIManager.instance.panelBatteries.gameObject, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.25f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            Batteries_Part3,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Ends the chain. Closing on click hands control to the batteries screen, where
    /// ShowCrateTutorial can run.
    /// </summary>
    private void Batteries_Part3()
    {
        NotificationUIManager.instance.ShowNotification(InfoHeaderUIManager.instance.btnBatteries.gameObject, InfoHeaderUIManager.instance.btnBatteries,
            NotificationUIManager.ArrowStyle.Below,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(false, "Tap the Batteries to get some Crates!", new Vector2(0f, -0.25f), Layout_PlinkChat.PlinkEmotion.Neutral, string.Empty),
            null,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }
    #endregion

    #region Crate
    /// <summary>
    /// Six chained steps. This one grants the batteries, then walks through teleporting crates into
    /// slots 0 and 1 and starting an unlock.
    /// </summary>
    private void Crate_Part1()
    {
        string textBattery = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Battery_Tutorial, false);
        string text = "Here's " + textBattery + "20 Batteries. Let's warp in a couple <color=orange>Mutation Crates</color>!";
        NotificationUIManager.instance.ShowNotification(InfoHeaderUIManager.instance.panelBatteries, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.25f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            Crate_Part2,
            NotificationUIManager.NotificationCloseMode.Click,
            true);

        // Grant Batteries
        PlayerManager.instance.batteries += 20;
    }

    /// <summary>
    /// Highlights the first crate teleporter slot, and the click moves on to slot 1.
    /// </summary>
    private void Crate_Part2()
    {
        GameObject crateObject = MutationsUIManager.instance.GetCrateTeleporterBySlot(0).gameObject;
        EpicButton crateButton = crateObject.GetComponent<EpicButton>();
        NotificationUIManager.instance.ShowNotification(crateObject, crateButton,
            NotificationUIManager.ArrowStyle.Above_10,
            NotificationUIManager.LayoutStyle.Style_EmptyDisabler,
            new Layout_EmptyDisabler_Params(),
            Crate_Part3,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Same highlight for the second slot, index 1.
    /// </summary>
    private void Crate_Part3()
    {
        GameObject crateObject = MutationsUIManager.instance.GetCrateTeleporterBySlot(1).gameObject;
        EpicButton crateButton = crateObject.GetComponent<EpicButton>();
        NotificationUIManager.instance.ShowNotification(crateObject, crateButton,
            NotificationUIManager.ArrowStyle.Above_10,
            NotificationUIManager.LayoutStyle.Style_EmptyDisabler,
            new Layout_EmptyDisabler_Params(),
            Crate_Part4,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    private void Crate_Part4()
    {
        string textMutation = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_Tutorial, false);
        string text = "Crates contain " + textMutation + "<color=orange>Mutations</color> to help you in battle.";
        NotificationUIManager.instance.ShowNotification(null, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.64f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            Crate_Part5,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Returns to slot 0 and asks the player to tap that crate, which opens the details that
    /// Crate_Part6 highlights.
    /// </summary>
    private void Crate_Part5()
    {
        string textBit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_Tutorial, false);
        GameObject crateObject = MutationsUIManager.instance.GetCrateTeleporterBySlot(0).gameObject;
        EpicButton crateButton = crateObject.GetComponent<EpicButton>();
        string text = "I can unlock <color=orange>1 Crate at a time</color>, or open them immediately with " + textBit + "<color=orange>BioBits</color>.";
        NotificationUIManager.instance.ShowNotification(crateObject, crateButton,
            NotificationUIManager.ArrowStyle.Above_10,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(false, text, new Vector2(0f, -0.64f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap Crate"),
            Crate_Part6,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Ends the crate chain on the start-unlocking button with a null callback.
    /// </summary>
    private void Crate_Part6()
    {
        GameObject crateObject = CrateDetailsUIManager.instance.btnStartUnlocking.gameObject;
        EpicButton crateButton = CrateDetailsUIManager.instance.btnStartUnlocking;
        NotificationUIManager.instance.ShowNotification(crateObject, crateButton,
            NotificationUIManager.ArrowStyle.Above,
            NotificationUIManager.LayoutStyle.Style_EmptyDisabler,
            new Layout_EmptyDisabler_Params(),
            null,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }
    #endregion

    #region Crate Open
    /// <summary>
    /// Four chained steps on the open-crate screen: intro, mutation icon, DNA amount, then progress
    /// panel.
    /// </summary>
    private void CrateOpen_Part1()
    {
        string text = "Crates contain " + GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_Tutorial, false) + "<color=orange>Mutations</color> to help in battle.";
        NotificationUIManager.instance.ShowNotification(null, null,
            NotificationUIManager.ArrowStyle.None,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, text, new Vector2(0f, -0.76f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            CrateOpen_Part2,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    private void CrateOpen_Part2()
    {
        GameObject iconObject = OpenCrateUIManager.instance.mutationIcon.gameObject;
        NotificationUIManager.instance.ShowNotification(iconObject, null,
            NotificationUIManager.ArrowStyle.Above_07,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "Here's the <color=orange>type of Mutation</color> you just got!", new Vector2(0f, -0.76f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            CrateOpen_Part3,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    private void CrateOpen_Part3()
    {
        GameObject qtyObject = OpenCrateUIManager.instance.panelMutationQty;
        NotificationUIManager.instance.ShowNotification(qtyObject, null,
            NotificationUIManager.ArrowStyle.Right_05_Below_02,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "This is the amount of <color=orange>Mutation DNA</color> you received from the Crate.", new Vector2(0f, -0.76f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            CrateOpen_Part4,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Ends the chain with a null callback. A seen crate-open tutorial is one of the conditions
    /// ShowPressPlayTutorial checks.
    /// </summary>
    private void CrateOpen_Part4()
    {
        GameObject progressObject = OpenCrateUIManager.instance.mutationIcon.panelProgress;
        NotificationUIManager.instance.ShowNotification(progressObject, null,
            NotificationUIManager.ArrowStyle.Below,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "Here's the DNA you own, and amount needed to <color=orange>Level Up</color> the Mutation for <color=orange>Free</color>!", new Vector2(0f, -0.76f), Layout_PlinkChat.PlinkEmotion.Excited, "Tap To Continue"),
            null,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }
    #endregion

    #region CloudSave
    /// <summary>
    /// Two steps: highlight the settings button, then, once it is clicked, point at the login
    /// button in settings.
    /// </summary>
    private void CloudSave_Part1()
    {
        GameObject settingsObject = InfoHeaderUIManager.instance.btnSettings.gameObject;
        EpicButton settingsButton = InfoHeaderUIManager.instance.btnSettings;
        string text = "Looks like you've made lots of progress. Let me show you how to save!";
        NotificationUIManager.instance.ShowNotification(settingsObject, settingsButton,
            NotificationUIManager.ArrowStyle.Below,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(false, text, new Vector2(0f, -0.35f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap Settings"),
            CloudSave_Part2,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Ends the chain with a null callback and only points at the login button.
    /// </summary>
    private void CloudSave_Part2()
    {
        NotificationUIManager.instance.ShowNotification(SettingsUIManager.instance.btnFacebookLogin.gameObject, null,
            NotificationUIManager.ArrowStyle.Above,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(true, "Connect with Facebook to save or load your progress. Nothing will ever be posted to your page.", new Vector2(0f, -0.01f), Layout_PlinkChat.PlinkEmotion.Neutral, "Tap To Continue"),
            null,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }
    #endregion

    #region Bundle Info
    /// <summary>
    /// Unlike the others, this is one step that opens a confirm dialog instead of a notification.
    /// </summary>
    private void BundleInfo_Part1()
    {
        ConfirmUIManager.instance.OpenConfirm_SpecialBundle();
    }
    #endregion

    #region PressPlay
    /// <summary>
    /// Two steps: highlight the play button, then the normal-mode button on the screen it opens.
    /// </summary>
    private void PressPlay_Part1()
    {
        string text = "Don't worry about looking at the rest of the lab yet. For now let's try another escape!";
        NotificationUIManager.instance.ShowNotification(BeastsUIManager.instance.btnPlay.gameObject, BeastsUIManager.instance.btnPlay,
            NotificationUIManager.ArrowStyle.Above,
            NotificationUIManager.LayoutStyle.Style_PlinkChat,
            new Layout_PlinkChat_Params(false, text, new Vector2(0f, -0.35f), Layout_PlinkChat.PlinkEmotion.Happy, string.Empty),
            PressPlay_Part2,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }

    /// <summary>
    /// Ends the chain with a null callback, using the empty-disabler layout so only the normal-mode
    /// button is pointed at.
    /// </summary>
    private void PressPlay_Part2()
    {
        GameObject pressObject = PlayGameUIManager.instance.btnNormal.gameObject;
        EpicButton button = PlayGameUIManager.instance.btnNormal;
        NotificationUIManager.instance.ShowNotification(pressObject, button,
            NotificationUIManager.ArrowStyle.Below,
            NotificationUIManager.LayoutStyle.Style_EmptyDisabler,
            null,
            null,
            NotificationUIManager.NotificationCloseMode.Click,
            true);
    }
    #endregion
    #endregion
}
