/*
 * Button tied to a serum id; the Serum is looked up through SerumManager on each access.
 */
using UnityEngine;
using UnityEngine.UI;

public class EpicButtonSerum : EpicButton
{
	public Serum.SerumId serumId;
	public Image imageSerum;

	public Sprite spriteSerum {
		get {
			return imageSerum.sprite;
		}
	}

	public Serum serum {
		get {
			return SerumManager.instance.GetSerumById(serumId);
		}
	}
}
