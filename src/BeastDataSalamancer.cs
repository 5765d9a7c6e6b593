/*
 * Supplies the Salamancer's fixed stats through InitProperties, which the BeastData constructor
 * calls; it starts locked with a price of 500.
 */
using System;
using UnityEngine;

public class BeastDataSalamancer : BeastData
{
	public BeastDataSalamancer()
	{
        
	}

    protected override void InitProperties()
    {
		beastName = "Salamancer";
        description = "Power: Lava Flow";
        avatarLink = "Salamancer";
        defaultSkin = BeastSkin.Type.Salamancer_Default;
        
        isUnlockedByDefault = false;
        price = 500;

        maxHealth = 5;
        // Its starting damage of 80 is the only one below 100 among these beasts, and its range of
        // 6.6 is the largest.
        startingDamage = 80;
        basePowerCooldown = 15f;
        powerDuration = 4f;
        knockback = 1.35f;
        range = 6.6f;
    }

    public override BeastManager.BeastType beastType
    {
        get
        {
            return BeastManager.BeastType.Salamancer;
        }
    }
}
