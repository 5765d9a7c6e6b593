/*
 * Keeps a vertical column of icons for the mutations picked during a run, sized so 13 icons fit
 * the bar's full height. Icons are added on Mutation.onMutationSelect and cleared on new game load
 * or end-game cleanup, with an intro animation on each new icon.
 */
using UnityEngine;

public class MutationBarUIManager_Vertical : MonoBehaviour
{
    private const int Bar_Max_Mutation_Count = 13;

    public RectTransform rectTransformActiveMutations;
    public GameObject prefabMutationIcon_WaveOverList;

    private int _mutationCount;
    private bool _initialized;
    private float _mutationPixelHeight;

    #region General Management
    private void Awake()
    {
        LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
        GameManager.onEndGameCleanup += HandleEvent_GameManager_EndGameCleanup;
        Mutation.onMutationSelect += HandleEvent_Mutation_MutationSelect;
        Open();
        ClearAllMutations();
    }

    private void Open()
    {
        gameObject.SetActive(true);
    }
    #endregion

    #region Mutation Bar Content
    public void AddMutationToBar(Mutation mutation)
    {
        // On the first add only, the anchors stretch to 0.95 to measure the full bar, then return
        // to 0.33. A 650-pixel bar gives 650 / 13 = 50 pixels per icon; clearing does not redo
        // this measurement.
        if (!_initialized) {
            rectTransformActiveMutations.anchorMax = new Vector2(0, 0.95f);
            float barHeight = UITools.GetRectTransformPixelSize(rectTransformActiveMutations).height;
            _mutationPixelHeight = barHeight / Bar_Max_Mutation_Count;
            rectTransformActiveMutations.anchorMax = new Vector2(0, 0.33f);
            _initialized = true;
        }

        _mutationCount++;
        float rectHeight = _mutationPixelHeight * _mutationCount;
        // Height grows by one icon per add while width stays 0.893 of an icon, so 50 gives 44.65.
        float rectWidth = _mutationPixelHeight * 0.893f;
        rectTransformActiveMutations.sizeDelta = new Vector2(rectWidth, rectHeight);

        GameObject mutationGO = Instantiate(prefabMutationIcon_WaveOverList);
        MutationIconUI_WaveOverList mutationWaveDisplay = mutationGO.GetComponent<MutationIconUI_WaveOverList>();
        mutationWaveDisplay.Setup(mutation);
        mutationGO.transform.SetParent(rectTransformActiveMutations.transform, false);
        mutationGO.transform.SetAsFirstSibling();
        // The deactivate/reactivate cycle restarts the icon. TransitionIn is set only while it is
        // active in the hierarchy, after both triggers are reset so no earlier trigger stays
        // queued.
        mutationGO.SetActive(false);
        mutationGO.SetActive(true);
        if (mutationGO.activeInHierarchy) {
            var anim = mutationGO.GetComponent<Animator>();
            anim.ResetTrigger("TransitionOut");
            anim.ResetTrigger("TransitionIn");
            anim.SetTrigger("TransitionIn");
        }
    }

    public void ClearAllMutations()
    {
        EpicUtils.DestroyAllChildren(gameObject);
        _mutationCount = 0;
    }

    // Game Manager Event
    private void HandleEvent_GameManager_EndGameCleanup()
    {
        ClearAllMutations();
    }

    // Loading Event
    private void HandleLoad_NewGame()
    {
        ClearAllMutations();
    }

    // Wave Over Panel Event
    private void HandleEvent_Mutation_MutationSelect(Mutation mutation)
    {
        AddMutationToBar(mutation);
    }
    #endregion
}
