/// <summary>
/// Each use gives the beast one health back and shows hearts on it; it is refused while the
/// beast's health is full.
/// </summary>
public class SerumHeal : Serum
{
    private const int Heal_Amount = 1;

    public SerumHeal()
    {
        serumId = SerumId.Heal;
        name = "Health Serum";
        description = "Restores " + Heal_Amount + " Health.";
        price = 250;
    }

    protected override string GetCustomUnavailableReason()
    {
        Beast beast = GameManager.instance.activeBeastClass;
        return beast.health >= beast.maxHealth ? "Health is already full." : null;
    }

    public override void CustomUse()
    {
        GameManager.instance.activeBeastClass.health += Heal_Amount;
        ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.Hearts, MapManager.MapLoader.High);
    }
}
