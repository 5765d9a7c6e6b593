/*
 * Supplies Carnax Jr's fixed stats through InitProperties, which the BeastData constructor calls;
 * it starts locked with a price of 5000.
 */
using System;
using UnityEngine;

public class BeastDataCarnaxJr : BeastData
{
	public BeastDataCarnaxJr()
	{
        
	}

    protected override void InitProperties()
    {
		beastName = "Carnax Jr";
        description = "Power: Chaos Beams";
        avatarLink = "CarnaxJr";
        defaultSkin = BeastSkin.Type.CarnaxJr_Default;
        
        isUnlockedByDefault = false;
        price = 5000;
        
        maxHealth = 4;
        startingDamage = 100;
        basePowerCooldown = 20f;
        // Set explicitly because the base default for powerDuration is 0.
        powerDuration = 3.25f;
        knockback = 2f;
        range = 4.5f;
    }

    public override BeastManager.BeastType beastType
    {
        get
        {
            return BeastManager.BeastType.CarnaxJr;
        }
    }
}
