/*
 * Supplies the Kartherax's fixed stats through InitProperties, which the BeastData constructor
 * calls; it starts locked with a price of 4000.
 */
using System;
using UnityEngine;

public class BeastDataKartherax : BeastData
{
	public BeastDataKartherax()
	{
        
	}

    protected override void InitProperties()
    {
		beastName = "Kartherax";
        description = "Power: Kraken Vortex";
        avatarLink = "Kartherax";
        defaultSkin = BeastSkin.Type.Kartherax_Default;
        
        isUnlockedByDefault = false;
        price = 4000;

        maxHealth = 4;
        startingDamage = 100;
        basePowerCooldown = 20f;
        powerDuration = 0f;
        // A knockback of 1.75 is below the base default of 2.
        knockback = 1.75f;
        range = 4.3f;
    }

    public override BeastManager.BeastType beastType
    {
        get
        {
            return BeastManager.BeastType.Kartherax;
        }
    }
}
