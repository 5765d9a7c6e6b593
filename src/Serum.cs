using UnityEngine;

/// <summary>
/// A serum the player uses between waves. Each serum is used at most maxUsesPerWave times per wave;
/// SerumManager clears usedCountThisWave when a wave ends.
/// </summary>
public abstract class Serum
{
    /// <summary>
    /// Saved as ints (inventory, per-wave uses) and compared as ints by UseSpecificSerum challenges.
    /// </summary>
    public enum SerumId
    {
        Heal,
        Strength,
        Reroll
    }

    public delegate void SerumEvent(Serum serum);
    public static SerumEvent onSerumUse;

    public SerumId serumId;
    public string name;
    public string description;
    /// <summary>
    /// Price in BioBits.
    /// </summary>
    public int price;
    public int inventoryCount;
    public int usedCountThisWave;
    protected int maxUsesPerWave = 1;

    public bool IsAvailable()
    {
        return GetUnavailableReason() == null;
    }

    /// <summary>
    /// Spends one from the inventory, applies the effect and plays the serum sound.
    /// </summary>
    public void Use()
    {
        if (inventoryCount <= 0)
        {
            PopupUIManager.instance.CreateDisabledPopup("No " + name + " left.");
            return;
        }
        if (!IsAvailable())
        {
            ShowError();
            return;
        }

        inventoryCount--;
        usedCountThisWave++;
        AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.ClickSerum);
        CustomUse();

        if (onSerumUse != null)
        {
            onSerumUse(this);
        }
    }

    /// <summary>
    /// Adds one to the inventory. The price has already been taken by the confirm dialog
    /// (ConfirmLayout_Default deducts its BioBits price before running the confirm function).
    /// </summary>
    public void Purchase()
    {
        inventoryCount++;
        AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.BuySerum);
    }

    /// <summary>
    /// Tells the player why the serum cannot be used right now.
    /// </summary>
    public void ShowError()
    {
        string reason = GetUnavailableReason();
        PopupUIManager.instance.CreateDisabledPopup(reason ?? (name + " cannot be used right now."));
    }

    /// <summary>
    /// Null when the serum can be used now.
    /// </summary>
    private string GetUnavailableReason()
    {
        if (!GameManager.instance.isActiveBeastAlive)
        {
            return name + " needs a living Beast.";
        }
        if (usedCountThisWave >= maxUsesPerWave)
        {
            return maxUsesPerWave == 1 ? "Only 1 " + name + " per Wave." : "Only " + maxUsesPerWave + " " + name + "s per Wave.";
        }
        return GetCustomUnavailableReason();
    }

    /// <summary>
    /// A serum-specific reason it cannot be used now, or null.
    /// </summary>
    protected virtual string GetCustomUnavailableReason()
    {
        return null;
    }

    /// <summary>
    /// The serum's effect alone, with no sound or inventory change; SerumManager replays it when a
    /// saved battle is loaded.
    /// </summary>
    public abstract void CustomUse();
}
