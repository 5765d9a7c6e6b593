using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Icon of the mutation chosen in the equip window; its name and description are shown by
/// MutationEquipUIManager beside it.
/// </summary>
public class MutationIconUI_EquipDetails : MonoBehaviour {

    public Image imageIcon;
    public Image imageFrame;
    public TextMeshProUGUI textLevel;

    public void Setup(Mutation m) {
        // Only owned mutations can be equipped, so the icon is always the unlocked one.
        imageIcon.sprite = MutationManager.instance.GetIconById(m.mutId, MutationManager.IconStyle.Unlocked);
        imageFrame.color = Mutation.GetRarityColor(m.rarity);

        // Single-level mutations such as skins show no level.
        if (m.maxLevel <= 1) {
            textLevel.text = string.Empty;
        } else {
            textLevel.text = m.isMaxed ? "MAX" : "Lv " + m.currentLevel;
        }
    }
}
