/*
 * Plays serum purchases and uses on the wave-over screen through taps on its buttons and the
 * confirm dialog. It checks BioBits, the beast's stats, the serum inventory and the per-wave
 * limits. Serums live on in the shared world between tests, so Fresh resets the stock and this
 * wave's use count before each test.
 */
using UnityEngine;
using Xunit;

/// <summary>Serums on the wave-over screen of the battle, as the player buys and uses them.</summary>
[Collection(World.Collection)]
public class SerumTests
{
    public SerumTests() { World.Start(); }

    static WaveOverUIManager WaveOver { get { return WaveOverUIManager.instance; } }
    /// <summary>
    /// Both serum buttons open the default layout, and its Yes button confirms.
    /// </summary>
    static ConfirmLayout_Default Dialog { get { return World.Dialog<ConfirmLayout_Default>(); } }

    static Serum Fresh(Serum.SerumId id, int inventory)
    {
        Serum serum = SerumManager.instance.GetSerumById(id);
        serum.inventoryCount = inventory;
        serum.usedCountThisWave = 0;
        return serum;
    }

    static void OpenWaveOver()
    {
        WaveOver.Open();
        // Refreshes the panel's buttons from the serum counts just set.
        WaveOver.UpdateSerumPanel();
    }

    [Fact]
    public void BuyingChargesThePriceAndUsesItUpToThreeStrengthSerumsAWave()
    {
        Beast beast = World.Battle();
        Serum strength = Fresh(Serum.SerumId.Strength, 0);
        PlayerManager.instance.totalBioBits = 1000;
        int stacks = beast.strengthSerumStacks;
        OpenWaveOver();

        // Each buy costs 200 BioBits and adds one strength stack. After the third buy, 1000 - 600
        // = 400 BioBits remain.
        for (int bought = 1; bought <= 3; bought++)
        {
            World.Tap(WaveOver.btnSerumStrength);
            Assert.Equal("Buy Strength Serum", Dialog.textConfirmTitle.text);
            World.Tap(Dialog.btnConfirmYes);
            Assert.Equal(1000 - 200 * bought, PlayerManager.instance.totalBioBits);
            Assert.Equal(stacks + bought, beast.strengthSerumStacks);
        }
        Assert.Equal(0, strength.inventoryCount);
        Assert.False(strength.IsAvailable());

        // The button is now disabled, and it answers only one tap a second, so the test waits
        // before tapping.
        Engine.Run(World.Disabled_Tap_Seconds);
        World.Tap(WaveOver.btnSerumStrength);
        Assert.Contains("Only 3 Strength Serums per Wave.", World.shownTexts);
        // The refused fourth buy must not charge: the balance stays at 400.
        Assert.Equal(400, PlayerManager.instance.totalBioBits);
        WaveOver.Close();
    }

    [Fact]
    public void UsingOneFromStockSpendsOneAndHealsOncePerWave()
    {
        Beast beast = World.Battle();
        // A hit while the beast is still invincible from an earlier one leaves its health.
        Assert.True(World.RunUntil(() => { beast.health = beast.maxHealth - 1; return beast.health < beast.maxHealth; }, 10));
        // Two in stock, so one can be used and one must remain.
        Serum heal = Fresh(Serum.SerumId.Heal, 2);
        OpenWaveOver();

        World.Tap(WaveOver.btnSerumHealth);
        Assert.Equal("Use Health Serum", Dialog.textConfirmTitle.text);
        World.Tap(Dialog.btnConfirmYes);

        // One was spent, the beast is back at full health, and the serum is no longer available
        // for this wave.
        Assert.Equal(1, heal.inventoryCount);
        Assert.Equal(beast.maxHealth, beast.health);
        Assert.False(heal.IsAvailable());
        Engine.Run(World.Disabled_Tap_Seconds);
        World.Tap(WaveOver.btnSerumHealth);
        Assert.Contains("Only 1 Health Serum per Wave.", World.shownTexts);
        Assert.Equal(1, heal.inventoryCount);
        WaveOver.Close();
    }
}
