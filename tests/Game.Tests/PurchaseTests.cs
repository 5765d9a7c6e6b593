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
        Assert.False(Shop.imageDisabler.activeSelf);
    }

    [Fact]
    public void APaidPurchaseWhoseReceiptIsRefusedGrantsNothing()
    {
        PlayerManager.instance.totalBioBits = 500;
        Mutation haunted = MutationManager.instance.GetMutationById(Mutation.MutId.SkinBioHazard_HauntedHazard);
        int hauntedCount = haunted.count;
        StandardPurchasingModule.testPurchasesArePaid = true;
        try { World.Tap(Shop.btnBundleHaunted); }
        finally { StandardPurchasingModule.testPurchasesArePaid = false; }

        Assert.Contains("Invalid receipt, not unlocking content", World.log);
        Assert.Contains("Purchase Failed!", World.shownTexts);
        Assert.Equal(500, PlayerManager.instance.totalBioBits);
        Assert.False(PlayerManager.instance.HasBundle(PurchaseManager.Bundle.Haunted));
        Assert.Equal(hauntedCount, haunted.count);
        Assert.False(Shop.imageDisabler.activeSelf);
    }

    /// <summary>The grant a player can reach without a valid receipt: a watched ad pays Ad_Watch_BioBits_Value, then not again for 10 minutes.</summary>
    [Fact]
    public void AWatchedAdGrantsItsBioBitsOncePerCooldown()
    {
        PlayerManager.instance.totalBioBits = 500;
        PlayerManager.instance.lastAdWatchTime = GameManager.instance.syncedUtcNow.AddMinutes(-PurchaseManager.Ad_Watch_Cooldown_Minutes - 1);
        Engine.Step();

        World.Tap(Shop.btnWatchAd);
        Assert.True(World.RunUntil(() => PlayerManager.instance.totalBioBits != 500, 2));
        Assert.Equal(500 + PurchaseManager.Ad_Watch_BioBits_Value, PlayerManager.instance.totalBioBits);
        Assert.Contains("75 BioBits Added!", World.shownTexts);

        Engine.Run(World.Disabled_Tap_Seconds);
        World.Tap(Shop.btnWatchAd);
        Assert.Equal(500 + PurchaseManager.Ad_Watch_BioBits_Value, PlayerManager.instance.totalBioBits);
        Assert.Contains("Free BioBits again in 9:", World.shownTexts);
    }
}
