/*
 * Holds the label and value texts for one game-over stat row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameOverStatRecordUI : MonoBehaviour {
	public TextMeshProUGUI textLabel;
	public TextMeshProUGUI textValue;
}
