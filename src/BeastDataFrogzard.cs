/*
 * Supplies the Frogzard's fixed stats through InitProperties, which the BeastData constructor
 * calls; it starts locked with a price of 5000.
 */
using System;
using UnityEngine;

public class BeastDataFrogzard : BeastData
{
	public BeastDataFrogzard()
	{
        
	}

    protected override void InitProperties()
    {
		beastName = "Frogzard";
        description = "Power: Megabite";
        avatarLink = "Frogzard";
        defaultSkin = BeastSkin.Type.Frogzard_Default;
        
        isUnlockedByDefault = false;
        price = 5000;
        
        maxHealth = 5;
        startingDamage = 100;
        // A cooldown of 15 is shorter than the base default of 20.
        basePowerCooldown = 15f;
        powerDuration = 0f;
        knockback = 2f;
        range = 4.8f;
    }

    public override BeastManager.BeastType beastType
    {
        get
        {
            return BeastManager.BeastType.Frogzard;
        }
    }
}
