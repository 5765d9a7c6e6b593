/*
 * Drives the Survival confirm dialog through its Yes button at 249 and then at 250 BioBits, and
 * checks the callback count, the balance and which dialog is shown.
 */
using Xunit;

[Collection(World.Collection)]
public class ConfirmLayoutTests
{
    public ConfirmLayoutTests() { World.Start(); }

    static ConfirmLayout_Default Dialog { get { return World.Dialog<ConfirmLayout_Default>(); } }

    /// <summary>The Survival dialog asks 250 BioBits: one short and Yes opens the shortfall dialog instead; just enough and Yes charges it all.</summary>
    [Fact]
    public void YesChargesThePriceOnlyWhenTheBioBitsCoverIt()
    {
        int confirmed = 0;
        PlayerManager.instance.totalBioBits = 249;
        ConfirmUIManager.instance.OpenConfirm_Survival(() => confirmed++);
        World.Tap(Dialog.btnConfirmYes);

        Assert.Equal(0, confirmed);
        Assert.Equal(249, PlayerManager.instance.totalBioBits);
        Assert.Equal("Not Enough BioBits!", Dialog.textConfirmTitle.text);
        Assert.Contains("You need 250 BioBits.", World.shownTexts);

        PlayerManager.instance.totalBioBits = 250;
        ConfirmUIManager.instance.OpenConfirm_Survival(() => confirmed++);
        World.Tap(Dialog.btnConfirmYes);

        // confirmed counts over both halves, so 1 means only the second Yes ran the callback, and
        // a balance of 0 shows the whole 250 was taken.
        Assert.Equal(1, confirmed);
        Assert.Equal(0, PlayerManager.instance.totalBioBits);
        Assert.False(ConfirmUIManager.instance.gameObject.activeInHierarchy);
    }
}
