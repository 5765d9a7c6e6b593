using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small icon in the bar of mutations chosen this game.
/// </summary>
public class MutationIconUI_WaveOverList : MonoBehaviour {

    public Image imageIcon;
    public Image imageFrame;

    public void Setup(Mutation m) {
        imageIcon.sprite = MutationManager.instance.GetIconById(m.mutId, MutationManager.IconStyle.Unlocked);
        imageFrame.color = Mutation.GetRarityColor(m.rarity);
    }
}
