/*
 * Shop tab in the ShopCategories group; the Alternate animator flag shows it as locked.
 */
using UnityEngine;

public class EpicButtonShopCategory : EpicButton
{
	public GameObject imageStar;
	
	protected override void Awake()
	{
		base.Awake();

		SetGroup(BtnGroups.ShopCategories);
	}

	public void ToggleLocked(bool locked)
	{
		btnAnimator.SetBool("Alternate", locked);
	}
}
