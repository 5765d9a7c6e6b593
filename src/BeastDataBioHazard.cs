/*
 * Supplies the Bio Hazard's fixed stats through InitProperties, which the BeastData constructor
 * calls; it is the only beast among these classes that is unlocked by default.
 */
using System;
using UnityEngine;

public class BeastDataBioHazard : BeastData
{
	public BeastDataBioHazard()
	{
        
	}

    protected override void InitProperties()
    {
		beastName = "Bio Hazard";
        description = "Power: Shockwave";
        avatarLink = "Hazard";
        defaultSkin = BeastSkin.Type.BioHazard_Default;

        isUnlockedByDefault = true;
        price = 0;

        maxHealth = 5;
        startingDamage = 100;
        basePowerCooldown = 20f;
        // A power duration of 0 matches the base default.
        powerDuration = 0f;
        knockback = 2f;
        range = 4.5f;
    }

    public override BeastManager.BeastType beastType
    {
        get
        {
            return BeastManager.BeastType.BioHazard;
        }
    }
}
