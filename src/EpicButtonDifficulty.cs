/*
 * Button carrying a difficulty value; otherwise a plain EpicButton.
 */
using UnityEngine;

public class EpicButtonDifficulty : EpicButton
{
	public EpicConstants.Difficulty difficulty;

	protected override void Awake()
	{
		base.Awake();
	}
}
