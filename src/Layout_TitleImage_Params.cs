/*
 * Holds a title, a sprite and the image's vertical anchor range, defaulting to 0.13 to 0.87, as
 * parameters for a title-and-image layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class Layout_TitleImage_Params : LayoutParams {
	public string title;
	public Sprite sprite;
	public float imageAnchorMinY;
	public float imageAnchorMaxY;

	public Layout_TitleImage_Params (string titleParam, Sprite spriteParam, float imageAnchorMinYParam = 0.13f, float imageAnchorMaxYParam = 0.87f) {
		this.title 			 = titleParam;
		this.sprite 		 = spriteParam;
		this.imageAnchorMinY = imageAnchorMinYParam;
		this.imageAnchorMaxY = imageAnchorMaxYParam;
	}
}
