/*
 * Supplies the Bionic Bunny's fixed stats through InitProperties, which the BeastData constructor
 * calls; it starts locked with a price of 1000.
 */
using System;
using UnityEngine;

public class BeastDataBionicBunny : BeastData
{
	public BeastDataBionicBunny()
	{
        
	}

    protected override void InitProperties()
    {
		beastName = "Bionic Bunny";
        description = "Power: Piston Punch";
        avatarLink = "BionicBunny";
        defaultSkin = BeastSkin.Type.BionicBunny_Default;
        
        isUnlockedByDefault = false;
        price = 1000;

        maxHealth = 4;
        startingDamage = 100;
        basePowerCooldown = 20f;
        // A duration of 5 is the longest powerDuration among these beasts.
        powerDuration = 5f;
        knockback = 2f;
        range = 4.3f;
    }

    public override BeastManager.BeastType beastType
    {
        get
        {
            return BeastManager.BeastType.BionicBunny;
        }
    }
}
