using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The large icon of the mutation details panel: icon, rarity frame and name, and level.
/// </summary>
public class MutationIconUI_Details : MonoBehaviour {

    public Image imageIcon;
    public Image imageFrame;
    public TextMeshProUGUI textRarity;
    public TextMeshProUGUI textLevel;

    public void Setup(Mutation m) {
        // Mutations the player does not own show their locked icon.
        MutationManager.IconStyle style = m.hasMutation ? MutationManager.IconStyle.Unlocked : MutationManager.IconStyle.Locked;
        imageIcon.sprite = MutationManager.instance.GetIconById(m.mutId, style);

        Color rarityColor = Mutation.GetRarityColor(m.rarity);
        imageFrame.color = rarityColor;
        textRarity.text = m.rarity.ToString();
        textRarity.color = rarityColor;

        if (!m.hasMutation) {
            textLevel.text = "Locked";
        } else if (m.isMaxed) {
            textLevel.text = "MAX";
        } else {
            textLevel.text = "Level " + m.currentLevel;
        }
    }
}
