/*
 * A weapon with no behavior of its own, relying only on the BeastWeapon hit and completion logic.
 */
using UnityEngine;

public class BeastWeaponInvisible : BeastWeapon 
{
}
