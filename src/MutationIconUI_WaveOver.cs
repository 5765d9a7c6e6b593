using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One mutation choice on the wave-over screen. imageSelected is toggled by the option button.
/// </summary>
public class MutationIconUI_WaveOver : MonoBehaviour {

    public Image imageIcon;
    public Image imageFrame;
    public TextMeshProUGUI textName;
    public TextMeshProUGUI textLevel;
    public GameObject imageSelected;

    public Mutation mutation { get; private set; }

    public void Setup(Mutation m) {
        mutation = m;

        imageIcon.sprite = MutationManager.instance.GetIconById(m.mutId, MutationManager.IconStyle.Unlocked);
        imageFrame.color = Mutation.GetRarityColor(m.rarity);
        textName.text = m.name;
        textName.color = Mutation.GetRarityColor(m.rarity);
        textLevel.text = m.maxLevel <= 1 ? string.Empty : "Lv " + m.currentLevel;
    }
}
