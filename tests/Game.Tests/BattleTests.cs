/*
 * In-process battle checks on the shared World. The first needs both attack taps counted when the
 * controls close and reopen inside the attack delay. The second needs a Heavy upgrade on a
 * Hard-wave Guard to scale its maximum health by the upgrade's multiple once, with current health
 * refilled to match.
 */
using UnityEngine;
using Xunit;

/// <summary>Rules of the battle the jobs rest on: the attack buttons and bot upgrades.</summary>
[Collection(World.Collection)]
public class BattleTests
{
    public BattleTests() { World.Start(); }

    [Fact]
    public void AnAttackRightBeforeTheControlsCloseLeavesAttacksOpenOnceTheyReopen()
    {
        World.Battle();
        BattleControlsUIManager controls = BattleControlsUIManager.instance;
        int attacks = 0;
        BattleControlsUIManager.BattleControlAttackUIEvent count = direction => attacks++;
        BattleControlsUIManager.onAttackClick += count;
        try
        {
            controls.Open();
            controls.btnUpperLeft.interactable = true;
            World.Tap(controls.btnUpperLeft);
            // The battle ends within the attack delay: the end-of-game clean-up closes the controls.
            controls.Close();
            // One second of game time passes while the controls are closed, so the pending attack
            // delay runs out.
            Engine.Run(1f);
            controls.Open();
            World.Tap(controls.btnUpperLeft);
            Assert.Equal(2, attacks);
        }
        finally
        {
            // The event is static, so the handler is removed even when an assert fails; otherwise
            // it would keep counting in later tests.
            BattleControlsUIManager.onAttackClick -= count;
        }
    }

    [Fact]
    public void AnUpgradeOnHardScalesTheBotsHealthByTheDifficultyOnce()
    {
        World.Battle();
        using (World.Playing(EpicConstants.Difficulty.Hard, 3))
        {
            Enemy guard = WaveManager.instance.SpawnEnemy(EnemyManager.EnemyType.Guard, null, false).GetComponent<Enemy>();
            float hardHealth = guard.maxHealth;
            guard.AddUpgrade(EnemyUpgrade.Heavy);
            Assert.Equal(hardHealth * EnemyUpgrade.Heavy.healthMultiple, guard.maxHealth, 3);
            Assert.Equal(guard.maxHealth, guard.health, 3);
            ObjectPool.Recycle(guard.gameObject);
        }
    }
}
