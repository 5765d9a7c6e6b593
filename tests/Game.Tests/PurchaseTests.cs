/*
 * Taps the shop's purchase buttons and checks that a failed purchase, whether unpaid or paid with
 * a refused receipt, grants nothing and leaves the shop usable. The constructor starts a new game
 * and opens the shop before each test.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Purchases from the shop as the player taps them; the billing stand-in and the receipt validator decide.</summary>
[Collection(World.Collection)]
public class PurchaseTests
{
    public PurchaseTests()
    {
        World.Start();
        // NewGame deletes the save and reloads, so bundles or mutations left over from earlier
        // tests in the shared world are gone.
        World.NewGame();
        ShopUIManager.instance.Open(ShopUIManager.ScrollHeader.BioBits);
    }

    static ShopUIManager Shop { get { return ShopUIManager.instance; } }

    [Fact]
    public void AnUnpaidPurchaseShowsTheFailNoticeAndGrantsNothing()
    {
        PlayerManager.instance.totalBioBits = 500;

        World.Tap(Shop.btnBioBits3K);

        Assert.Contains("Purchase Failed!", World.shownTexts);
        Assert.Equal(500, PlayerManager.instance.totalBioBits);
        // If imageDisabler were still active, the shop would stay blocked after the failure.
        Assert.False(Shop.imageDisabler.activeSelf);
    }

    [Fact]
    public void APaidPurchaseWhoseReceiptIsRefusedGrantsNothing()
    {
        PlayerManager.instance.totalBioBits = 500;
        Mutation haunted = MutationManager.instance.GetMutationById(Mutation.MutId.SkinBioHazard_HauntedHazard);
        int hauntedCount = haunted.count;
        // The flag is static and shared by every test in the world, so the finally block clears it
        // even when the tap throws.
        StandardPurchasingModule.testPurchasesArePaid = true;
        try { World.Tap(Shop.btnBundleHaunted); }
        finally { StandardPurchasingModule.testPurchasesArePaid = false; }

        Assert.Contains("Invalid receipt, not unlocking content", World.log);
        Assert.Contains("Purchase Failed!", World.shownTexts);
        Assert.Equal(500, PlayerManager.instance.totalBioBits);
        Assert.False(PlayerManager.instance.HasBundle(PurchaseManager.Bundle.Haunted));
        // The count is read before the tap, so the bundle's mutation must not have been added.
        Assert.Equal(hauntedCount, haunted.count);
        Assert.False(Shop.imageDisabler.activeSelf);
    }
}
