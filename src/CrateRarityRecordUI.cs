/*
 * Holds a helix image plus rarity and quantity texts for one row.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CrateRarityRecordUI : MonoBehaviour {
	public Image imageHelix;
	public TextMeshProUGUI textRarity;
	public TextMeshProUGUI textQty;
}
