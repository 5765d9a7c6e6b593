/*
 * Supplies the Toxic Mantis's fixed stats through InitProperties, which the BeastData constructor
 * calls; it starts locked with a price of 5000.
 */
using System;
using UnityEngine;

public class BeastDataMantis : BeastData
{
	public BeastDataMantis()
	{
        
	}

    protected override void InitProperties()
    {
		beastName = "Toxic Mantis";
        description = "Power: Combo Swarm";
        avatarLink = "Mantis";
        defaultSkin = BeastSkin.Type.ToxicMantis_Default;
        
        isUnlockedByDefault = false;
        price = 5000;

        // A health of 3 is the lowest among these beasts.
        maxHealth = 3;
        startingDamage = 100;
        basePowerCooldown = 15f;
        powerDuration = 0f;
        knockback = 1.75f;
        range = 5.1f;
    }

    public override BeastManager.BeastType beastType
    {
        get
        {
            return BeastManager.BeastType.ToxicMantis;
        }
    }
}
