/*
 * Holds everything ConfirmLayout_CloudSave shows: background style, title, icon, the local and
 * cloud figures with their timestamps, arrow direction, overwrite text, button labels and the
 * function Yes runs. The figures are strings, so callers format them before building this object.
 * Button labels default to YES and NO when left out.
 */
using System;
using UnityEngine;

public class ConfirmLayout_CloudSave_Params : ConfirmLayoutParams
{
	/// <summary>
	/// Despite its name, this picks a background art set, not a colour.
	/// </summary>
	public ConfirmLayout_CloudSave.BackgroundStyle backgroundColor;

	public string title;
	public Sprite iconSprite;
	
	public string localBioBits;
	public string localBeasts;
	public string localMutations;
	public DateTime localTime;

	public ConfirmLayout_CloudSave.ArrowDirection arrowDirection;

	public string cloudBioBits;
	public string cloudBeasts;
	public string cloudMutations;
	public DateTime cloudTime;

	public string overwrite;
	
	/// <summary>
	/// May be null; Yes then only closes the dialog.
	/// </summary>
	public ConfirmLayout_CloudSave.ConfirmFunction confirmFunction;

	public string yesText;
	public string noText;

	public ConfirmLayout_CloudSave_Params(ConfirmLayout_CloudSave.BackgroundStyle backgroundColor, string title, Sprite iconSprite, string localBioBits, string localBeasts, string localMutations, DateTime localTime, ConfirmLayout_CloudSave.ArrowDirection arrowDirection, string cloudBioBits, string cloudBeasts, string cloudMutations, DateTime cloudTime, string overwrite, ConfirmLayout_CloudSave.ConfirmFunction confirmFunction, string yesText = "YES", string noText = "NO")
	{
		this.backgroundColor = backgroundColor;
		this.title = title;
		this.iconSprite = iconSprite;
		this.localBioBits = localBioBits;
		this.localBeasts = localBeasts;
		this.localMutations = localMutations;
		this.localTime = localTime;
		this.arrowDirection = arrowDirection;
		this.cloudBioBits = cloudBioBits;
		this.cloudBeasts = cloudBeasts;
		this.cloudMutations = cloudMutations;
		this.cloudTime = cloudTime;
		this.overwrite = overwrite;
		this.confirmFunction = confirmFunction;
		this.yesText = yesText;
		this.noText = noText;
	}
}
