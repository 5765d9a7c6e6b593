/*
 * Keeps a horizontal row of icons for the mutations picked during a run. It adds one on each
 * Mutation.onMutationSelect and clears the row when a new game loads or end-game cleanup runs. The
 * container width grows with each icon.
 */
using UnityEngine;

public class MutationBarUIManager_Horizontal : MonoBehaviour
{
    public RectTransform rectTransformActiveMutations;
    public GameObject prefabMutationIcon_WaveOverList;

    private int _mutationCount;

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
        var mutationWaveDisplayGO = Instantiate(prefabMutationIcon_WaveOverList);
        mutationWaveDisplayGO.transform.SetParent(rectTransformActiveMutations.transform, false);
        // The newest icon becomes the first child, so it leads the layout order.
        mutationWaveDisplayGO.transform.SetAsFirstSibling();
        var mutationWaveDisplay = mutationWaveDisplayGO.GetComponent<MutationIconUI_WaveOverList>();
        mutationWaveDisplay.Setup(mutation);
        _mutationCount++;
        // Width is count × bar height × 0.83333. For a 60-pixel-tall bar with 3 icons, this is 3 ×
        // 50 = 150; a y sizeDelta of 0 leaves height to the anchors.
        float yPixelLength = UITools.GetRectTransformPixelSize(rectTransformActiveMutations).height;
        float xPixelLength = yPixelLength * 0.83333f;
        float rectWidth = _mutationCount * xPixelLength;
        rectTransformActiveMutations.sizeDelta = new Vector2(rectWidth, 0);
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
