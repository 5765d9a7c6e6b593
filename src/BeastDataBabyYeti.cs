/*
 * Supplies the Baby Yeti's fixed stats, which the BeastData constructor applies through
 * InitProperties; it starts locked with a price of 2000.
 */
using System;
using UnityEngine;

public class BeastDataBabyYeti : BeastData
{
	public BeastDataBabyYeti()
	{
        
	}

    protected override void InitProperties()
    {
		beastName = "Baby Yeti";
        description = "Power: Cold Snap";
        avatarLink = "Yeti";
        defaultSkin = BeastSkin.Type.BabyYeti_Default;
        
        isUnlockedByDefault = false;
        price = 2000;

        // A health of 4 is one below the BeastData default of 5.
        maxHealth = 4;
        startingDamage = 100;
        basePowerCooldown = 25f;
        powerDuration = 3f;
        knockback = 1.75f;
        range = 4.3f;
    }

    public override BeastManager.BeastType beastType
    {
        get
        {
            return BeastManager.BeastType.BabyYeti;
        }
    }
}
