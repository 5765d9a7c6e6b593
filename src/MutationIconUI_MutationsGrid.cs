using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One icon in the lab grid: icon, rarity frame, level, DNA progress towards the next level, and
/// marks for unseen mutations and free level ups. A tap opens the mutation details.
/// </summary>
public class MutationIconUI_MutationsGrid : MonoBehaviour {

    public EpicButton btnDetails;
    public Image imageIcon;
    public Image imageFrame;
    public TextMeshProUGUI textLevel;
    public Image imageProgressBar;
    public TextMeshProUGUI textProgress;
    public GameObject imageUnseen;
    public GameObject imageUpgradeAvailable;

    public Mutation mutation { get; private set; }

    private void Awake() {
        btnDetails.onClick += ClickDetails;
    }

    public void Setup(Mutation m) {
        mutation = m;

        MutationManager.IconStyle style = m.hasMutation ? MutationManager.IconStyle.Unlocked : MutationManager.IconStyle.Locked;
        imageIcon.sprite = MutationManager.instance.GetIconById(m.mutId, style);
        imageFrame.color = Mutation.GetRarityColor(m.rarity);

        if (!m.hasMutation) {
            textLevel.text = "Locked";
        } else if (m.isMaxed) {
            textLevel.text = "MAX";
        } else {
            textLevel.text = "Lv " + m.currentLevel;
        }

        // Example: 3 DNA of the 4 needed fills the bar to 0.75. A maxed mutation shows a full bar.
        if (m.isMaxed) {
            imageProgressBar.fillAmount = 1f;
            textProgress.text = "MAX";
        } else {
            int required = m.itemsRequiredForNextLevel;
            imageProgressBar.fillAmount = required > 0 ? Mathf.Clamp01(m.count / (float)required) : 1f;
            textProgress.text = m.count + "/" + required;
        }

        imageUnseen.SetActive(m.shouldShowUnseenMarkInList);
        imageUpgradeAvailable.SetActive(m.hasMutation && !m.isMaxed && m.hasEnoughItemsToUpgrade);
    }

    private void ClickDetails(EpicButton btn) {
        MutationDetailsUIManager.instance.Open(mutation);
    }
}
