using UnityEngine;

/// <summary>
/// Each use adds a strength stack to the beast (Beast.strengthSerumStacks) for the next wave. The
/// beast clears its stacks and GizmoStrengthSerum recycles itself when the wave's last enemy dies.
/// </summary>
public class SerumStrength : Serum
{
    private const int Max_Stacks_Per_Wave = 3;

    public SerumStrength()
    {
        serumId = SerumId.Strength;
        name = "Strength Serum";
        description = "+30 Damage and +10% Critical Chance for the next Wave.";
        price = 200;
        maxUsesPerWave = Max_Stacks_Per_Wave;
    }

    public override void CustomUse()
    {
        Beast beast = GameManager.instance.activeBeastClass;
        // One glow follows the beast whatever the number of stacks.
        if (beast.strengthSerumStacks == 0)
        {
            GameObject gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.StrengthSerum);
            if (gizmo != null)
            {
                MapManager.instance.ParentObjectToLoaderAtBeast(gizmo, MapManager.MapLoader.Low);
                gizmo.transform.SetParent(GameManager.instance.activeBeastObject.transform, true);
            }
        }
        beast.strengthSerumStacks++;
    }
}
