/// <summary>
/// Replaces the wave-over mutation choices with new ones.
/// </summary>
public class SerumReroll : Serum
{
    public SerumReroll()
    {
        serumId = SerumId.Reroll;
        name = "Reroll Serum";
        description = "Replaces the offered Mutations with new ones.";
        price = 150;
    }

    /// <summary>
    /// Use checks this before it touches inventory, so while WaveManager reports the mutation
    /// choices are past, the player sees this text and nothing is spent.
    /// </summary>
    protected override string GetCustomUnavailableReason()
    {
        return WaveManager.instance.isPastMutationChoices ? "No Mutations left to reroll." : null;
    }

    /// <summary>
    /// Only the mutation choices change here; Serum.Use has already spent inventory and played the
    /// sound.
    /// </summary>
    public override void CustomUse()
    {
        WaveOverUIManager.instance.RerollMutations();
    }
}
