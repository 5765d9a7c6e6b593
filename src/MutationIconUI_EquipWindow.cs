/*
 * Setup stores the mutation and redraws the icon, frame and level, clearing the selection
 * highlight; Select, Deselect and ToggleCheckmark each just set one mark's visibility, so they can
 * run any number of times.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One icon in the equip window grid. A tap selects it in MutationEquipUIManager; the checkmark
/// marks the mutation equipped in the slot.
/// </summary>
public class MutationIconUI_EquipWindow : MonoBehaviour {

    public EpicButton btnSelect;
    public Image imageIcon;
    public Image imageFrame;
    public TextMeshProUGUI textLevel;
    public GameObject imageSelected;
    public GameObject imageCheckmark;

    public Mutation mutation { get; private set; }

    private void Awake() {
        btnSelect.onClick += ClickSelect;
    }

    public void Setup(Mutation m) {
        mutation = m;

        imageIcon.sprite = MutationManager.instance.GetIconById(m.mutId, MutationManager.IconStyle.Unlocked);
        imageFrame.color = Mutation.GetRarityColor(m.rarity);

        // Mutations with a max level of one or less show no level text; for example, a maxLevel of
        // 5 at level 3 shows "Lv 3".
        if (m.maxLevel <= 1) {
            textLevel.text = string.Empty;
        } else {
            textLevel.text = m.isMaxed ? "MAX" : "Lv " + m.currentLevel;
        }

        imageSelected.SetActive(false);
    }

    public void Select() {
        imageSelected.SetActive(true);
    }

    public void Deselect() {
        imageSelected.SetActive(false);
    }

    public void ToggleCheckmark(bool on) {
        imageCheckmark.SetActive(on);
    }

    /// <summary>
    /// Hands over this icon itself, so the manager receives both its mutation property and its
    /// marks.
    /// </summary>
    private void ClickSelect(EpicButton btn) {
        MutationEquipUIManager.instance.SelectMutation(this);
    }
}
