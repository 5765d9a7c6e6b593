using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One equip slot under the selected beast. Shows the equipped mutation, or the empty slot named
/// by its type, and a lock while the beast cannot equip mutations yet.
/// </summary>
public class MutationIconUI_Equipped : MonoBehaviour {

    public Image imageIcon;
    public Image imageFrame;
    public TextMeshProUGUI textLevel;
    public GameObject panelEmpty;
    public TextMeshProUGUI textSlotType;
    public GameObject imageLocked;

    [HideInInspector]
    public Mutation.Type equipSlot;

    /// <summary>
    /// Null shows the empty slot.
    /// </summary>
    public void Setup(Mutation m) {
        bool isEmpty = m == null;

        imageIcon.gameObject.SetActive(!isEmpty);
        panelEmpty.SetActive(isEmpty);

        if (isEmpty) {
            textSlotType.text = equipSlot.ToString();
            textLevel.text = string.Empty;
            imageFrame.color = Color.white;
            return;
        }

        imageIcon.sprite = MutationManager.instance.GetIconById(m.mutId, MutationManager.IconStyle.Unlocked);
        imageFrame.color = Mutation.GetRarityColor(m.rarity);

        if (m.maxLevel <= 1) {
            textLevel.text = string.Empty;
        } else {
            textLevel.text = m.isMaxed ? "MAX" : "Lv " + m.currentLevel;
        }
    }

    public void ToggleLocked(bool locked) {
        imageLocked.SetActive(locked);
    }
}
