/*
 * Lets the player pick which mutation fills one slot type (Battle, Beast or Skin) for a beast.
 * Open resets the scroll and title and clears the selection. DrawMutations then fills a grid with
 * the beast's equippable mutations, sorted by rarity and id. It auto-selects the equipped
 * mutation, or the first one in the list if nothing is equipped. SelectMutation shows the chosen
 * mutation's details and either Equip or Unequip. Both buttons write the slot through
 * BeastsUIManager using the stored _activeMutationType.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class MutationEquipUIManager : MonoBehaviour 
{
    public GameObject disablerLoader;
    public EpicButton btnEquip;
    public EpicButton btnUnequip;
    public TextMeshProUGUI textMutationName;
    public TextMeshProUGUI textMutationDesc;
    public MutationIconUI_EquipDetails mutationIconUI_EquipDetails;
    public TextMeshProUGUI textNoSelectionTitle;
    public TextMeshProUGUI textNoSelectionDesc;
    public GameObject prefabMutationIconUI_Equip;
    public EpicButton btnClose;
    public TextMeshProUGUI textTitle;
    public GridLayoutGroup gridLayout;
    public RectTransform rectScrollContents;
    private bool _initialized;

    /// <summary>
    /// The icon whose details are showing. ClearSelection sets it to null, and ClickEquip does
    /// nothing while it is null.
    /// </summary>
    private MutationIconUI_EquipWindow _selectedMutationIcon;
    /// <summary>
    /// The icon that carries the equipped checkmark. It is set only in DrawMutations, when the
    /// equipped mutation is found in the list.
    /// </summary>
    private MutationIconUI_EquipWindow _checkedMutationIcon;
    private Mutation.Type _activeMutationType;
    
    #region Instance
    private static MutationEquipUIManager _instance;

    public static MutationEquipUIManager instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// The handlers are wired once, and then the window is hidden until Open is called.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        
        btnClose.onClick += ClickClose;
        btnEquip.onClick += ClickEquip;
        btnUnequip.onClick += ClickUnequip;

        _selectedMutationIcon = null;
        Close();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while any of these overlays is active, so it closes only the
            // topmost window.
            if (ConfirmUIManager.instance.gameObject.activeInHierarchy ||
                ShopUIManager.instance.gameObject.activeInHierarchy ||
                DisablerGlobalUIManager.instance.gameObject.activeInHierarchy ||
                NotificationUIManager.instance.gameObject.activeInHierarchy)
            {
                return;
            }

            Close();
        }
    }
    
    private void ClickClose(EpicButton btn)
    {
        Close();
    }

    private void ClickEquip(EpicButton btn)
    {
        if (_selectedMutationIcon == null)
        {
            return;
        }
        // Equips the selected mutation into the slot type given to Open, then closes the window.
        BeastsUIManager.instance.EquipMutationForSelectedBeast(_activeMutationType, _selectedMutationIcon.mutation);
        Close();
    }

    private void ClickUnequip(EpicButton btn)
    {
        // Passing null empties the slot. The window stays open and the buttons swap, so the same
        // selection can be equipped again straight away.
        BeastsUIManager.instance.EquipMutationForSelectedBeast(_activeMutationType, null);
        _checkedMutationIcon.ToggleCheckmark(false);
        btnEquip.gameObject.SetActive(true);
        btnUnequip.gameObject.SetActive(false);
    }

    public void Open(BeastManager.BeastType beastType, Mutation.Type mutationType)
    {
        gameObject.SetActive(true);
        disablerLoader.SetActive(true);
        
        if (!_initialized)
        {
            _initialized = true;
            // Moves the left edge of the name and description right by the details icon's pixel
            // width, measured on the first open only, so the text sits beside the icon.
            float containerWidth = UITools.GetRectTransformPixelSize(mutationIconUI_EquipDetails.gameObject.GetComponent<RectTransform>()).width;
            textMutationName.rectTransform.offsetMin = new Vector2(containerWidth, 0);
            textMutationDesc.rectTransform.offsetMin = new Vector2(containerWidth, 0);
        }

        // Scrolls the list back to the top for each open.
        UITools.MoveTo(rectScrollContents.gameObject, Vector2.zero);
        string beastName = BeastDataManager.instance.GetBeastDataByType(beastType).beastName;
        switch (mutationType)
        {
            case Mutation.Type.Battle:
                textTitle.text = "Equip Battle Mutation";
                break;
            case Mutation.Type.Beast:
                textTitle.text = $"Equip {beastName} Mutation";
                break;
            case Mutation.Type.Skin:
                textTitle.text = $"Equip {beastName} Skin";
                break;
        }
        // Stored before drawing, because the Equip and Unequip handlers use it.
        _activeMutationType = mutationType;

        // Clearing first leaves _selectedMutationIcon null, which DrawMutations relies on to
        // auto-select the first icon when nothing is equipped.
        ClearSelection();
        DrawMutations(beastType, mutationType);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void ClearSelection()
    {
        if (_selectedMutationIcon != null)
        {
            _selectedMutationIcon.Deselect();
            _selectedMutationIcon = null;
        }
        textMutationName.gameObject.SetActive(false);
        textMutationDesc.gameObject.SetActive(false);
        btnEquip.gameObject.SetActive(false);
        btnUnequip.gameObject.SetActive(false);
        mutationIconUI_EquipDetails.gameObject.SetActive(false);
        textNoSelectionTitle.gameObject.SetActive(true);
        textNoSelectionDesc.gameObject.SetActive(true);
    }

    /// <summary>
    /// Public and also called from DrawMutations. It deselects the previous icon before selecting
    /// the new one, so only one icon is highlighted.
    /// </summary>
    public void SelectMutation(MutationIconUI_EquipWindow mutationIcon)
    {
        if (_selectedMutationIcon != null)
        {
            _selectedMutationIcon.Deselect();
        }

        mutationIcon.Select();
        _selectedMutationIcon = mutationIcon;

        textMutationName.gameObject.SetActive(true);
        textMutationDesc.gameObject.SetActive(true);
        mutationIconUI_EquipDetails.gameObject.SetActive(true);
        textNoSelectionTitle.gameObject.SetActive(false);
        textNoSelectionDesc.gameObject.SetActive(false);
        
        // Check if new mutation is currently equipped
        bool isAlreadyEquipped = false;
        // The equipped check uses the icon mutation's own type and compares mutId. It decides
        // whether Equip or Unequip shows.
        Mutation currentMutationForType = BeastsUIManager.instance.GetEquippedMutationByType(mutationIcon.mutation.type);
        if (currentMutationForType != null)
        {
            isAlreadyEquipped = currentMutationForType.mutId == mutationIcon.mutation.mutId;
        }
        btnEquip.gameObject.SetActive(!isAlreadyEquipped);
        btnUnequip.gameObject.SetActive(isAlreadyEquipped);
        
        mutationIconUI_EquipDetails.Setup(mutationIcon.mutation);
        textMutationName.text = mutationIcon.mutation.name;
        textMutationDesc.GetComponent<FontSizer_TMP>().UpdateText(mutationIcon.mutation.GetDescription(false));
    }

    private void DrawMutations(BeastManager.BeastType beastType, Mutation.Type mutationType)
    {
        EpicUtils.DestroyAllChildren(rectScrollContents.gameObject);

        // Height divided by width: below 1.5 the grid uses 5 columns, otherwise 4. For example,
        // 1080×1920 gives 1.78 and 4 columns, while 1536×2048 gives 1.33 and 5.
        float aspectRatio = (float) Screen.height / (float) Screen.width;

        float columnCount = aspectRatio < 1.5f ? 5 : 4;
        float spacingMultiplier = 0f;
        float padLRMultiplier = .015f; 

        // The spacing multiplier is zero, so the grid spacing and row gaps are zero here.
        float spaceing = spacingMultiplier * Screen.width;
        float padLR = padLRMultiplier * Screen.width;
        int padLRInt = Mathf.FloorToInt(padLR);
        float padding = 2 * padLR;
        float spacing = (columnCount - 1) * spaceing;

        float sizerWidth = UITools.GetRectTransformPixelSize(rectScrollContents).width;
        // Cells are floored to whole pixels. For example, a 1080-wide screen gives padding 2 ×
        // 16.2 = 32.4, and a 1000 px sizer with 4 columns gives floor(967.6/4) = 241 wide and
        // 289.2 tall.
        float widthSize = Mathf.FloorToInt((sizerWidth - padding - spacing) / columnCount);
        float heightSize = widthSize * 1.2f;

        Mutation equippedMutation = BeastsUIManager.instance.GetEquippedMutationByType(mutationType);

        List<Mutation> mutations = MutationManager.instance.GetEquippableMutations(beastType, mutationType);
        // Sorting by rarity and then mutId gives the same order on every open. That order also
        // decides which icon is auto-selected.
        mutations = mutations
            .OrderBy(mut => mut.rarity)
            .ThenBy(mut => mut.mutId)
            .ToList();
        
        foreach (Mutation mutation in mutations)
        {
            GameObject newGo = GameObject.Instantiate(prefabMutationIconUI_Equip);
            RectTransform rect = newGo.GetComponent<RectTransform>();
            // SetParent keeps the world transform by default, so scale and Z are reset to fit the
            // grid.
            rect.SetParent(rectScrollContents.transform);
            rect.localScale = Vector3.one;
            UITools.SetZeroZ(rect);

            MutationIconUI_EquipWindow mutationIcon = newGo.GetComponent<MutationIconUI_EquipWindow>();
            mutationIcon.Setup(mutation);
            mutationIcon.ToggleCheckmark(false);
            
            // When a mutation is equipped, only its icon is checked and selected. Otherwise the
            // first icon is selected, because later icons see a non-null selection.
            if (equippedMutation != null)
            {
                if (equippedMutation.mutId == mutationIcon.mutation.mutId)
                {
                    _checkedMutationIcon = mutationIcon;
                    _checkedMutationIcon.ToggleCheckmark(true);
                    SelectMutation(mutationIcon);
                }
            }
            else 
            {
                if (_selectedMutationIcon == null)
                {
                    SelectMutation(mutationIcon);
                }
            }
        }

        gridLayout.cellSize = new Vector2(widthSize, heightSize);
        gridLayout.spacing = new Vector2(spaceing, spaceing);
        gridLayout.padding = new RectOffset(padLRInt, padLRInt, padLRInt, padLRInt);

        // columnCount is a float, so this is a fractional division rounded up. For example, 9
        // mutations across 4 columns gives 2.25 and then 3 rows, and 3 × 289.2 + 32.4 = 900 px of
        // content height.
        float rows = (Mathf.CeilToInt(mutations.Count / columnCount));
        float rowSpaceing = ((rows - 1) * spaceing);
        float totalHeight = rows * heightSize + padding + rowSpaceing;
        rectScrollContents.sizeDelta = new Vector2(0, totalHeight);
    }
}
