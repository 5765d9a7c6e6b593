/*
 * Reveals a crate's mutation drops one at a time. Open hides several canvas layers, resets the
 * counters from the crate and builds a fresh crate visual under loaderCrate. It then calls
 * ClickNext with null, so the first drop shows without the continue sound. Each later ClickNext
 * from btnCrate fills the icon and texts for the drop at _mutationDropIndex, restarts the slide-in
 * coroutine, then advances the index. Once no drops remain, the next click closes the panel and
 * shows the layers again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class OpenCrateUIManager : MonoBehaviour {
  
  public GameObject loaderParticles;
	public RectTransform rectMutationIcon;
	public AspectRatioFitter arfMutationIcon;
	public TextMeshProUGUI textRarity;
	public TextMeshProUGUI textMutationName;
	public TextMeshProUGUI textMutationQty;
	public TextMeshProUGUI textCrateQty;
  public TextMeshProUGUI textUpgradeAvailable;
	public TextMeshProUGUI textBioBits;
	public MutationIconUI_OpenCrate mutationIcon;

  public GameObject panelMutationQty;

  public EpicButton btnCrate;

  public GameObject loaderCrate;
  public GameObject panelMutation;

  /// <summary>
  /// Kept so that a quick next click can stop the previous slide before a new one starts.
  /// </summary>
  private IEnumerator _slideMutationInRoutine;

  /// <summary>
  /// Guards the one-time shift of panelMutationQty in Open, so later opens do not shift it again.
  /// </summary>
  private bool _initialized = false;
  private int _mutationDropIndex = 0;
  private Crate _crate;
  /// <summary>
  /// Counts down from the number of drops; at zero, the next ClickNext closes instead of showing a
  /// drop.
  /// </summary>
  private int _dropsRemaining = 0;


  //INSTANCE
  private static OpenCrateUIManager _instance = null;
  public static OpenCrateUIManager instance {
    get {
      return _instance;
    }
  }

  private void Awake() {
    _instance = this;

    btnCrate.onClick += ClickNext;

    // The same 0.64999 factor turns icon height into icon width in Open.
    arfMutationIcon.aspectRatio = 0.64999f;

    Close();
  }


  public void Open(Crate crate) {
    gameObject.SetActive(true);
    mutationIcon.gameObject.SetActive(false);

    if (CanvasManager.instance != null) {
      CanvasManager.LayerCullingHide(CanvasManager.CanvasCullLayer.CanvasShop);
      CanvasManager.LayerCullingHide(CanvasManager.CanvasCullLayer.CanvasMutations);
      CanvasManager.LayerCullingHide(CanvasManager.CanvasCullLayer.CanvasPause);
      CanvasManager.LayerCullingHide(CanvasManager.CanvasCullLayer.CanvasCrateDetails);
      CanvasManager.LayerCullingHide(CanvasManager.CanvasCullLayer.CanvasSettings);
    }

    _mutationDropIndex = 0;
    _crate = crate;
    // With an empty drop list this is 0, so the ClickNext call below closes the panel at once.
    _dropsRemaining = crate.mutationDrops.Count;

    textMutationName.text = string.Empty;
    // Replaced almost at once by the "left in Crate" text that ClickNext sets.
    textCrateQty.text = _dropsRemaining.ToString();

    //MISC LAYOUT
    if (!_initialized) {
      float iconHeight = UITools.GetRectTransformPixelSize(rectMutationIcon).height;
      float iconWidth = iconHeight * 0.64999f;
      // The shift is half the icon width plus 5%; a 200 px icon is about 130 wide, which gives
      // about 65 + 6.5 = 71.5 px.
      float shiftDistance = (iconWidth / 2f) + (0.05f * (iconWidth));

      UITools.Shift(panelMutationQty, shiftDistance, 0);

      _initialized = true;
    }

    GameObject newCrate = CrateManager.instance.CreateCrate(crate.tier);
    CrateUI uiCrate = newCrate.GetComponent<CrateUI>();
    uiCrate.ShowOpen();

    // Any earlier crate visual is removed before the new one is parented, so only one is shown.
    EpicUtils.DestroyAllChildren(loaderCrate);
    RectTransform rtCrateUI = newCrate.GetComponent<RectTransform>();
    rtCrateUI.SetParent(loaderCrate.GetComponent<RectTransform>());
    rtCrateUI.localScale = Vector3.one;
    // Zero offsets make the crate's edges match its anchors inside the loader.
    rtCrateUI.offsetMax = Vector2.zero;
    rtCrateUI.offsetMin = Vector2.zero;
    UITools.SetZeroZ(rtCrateUI);

    // Passing null shows the first drop without the continue sound that real clicks play.
    ClickNext(null);

    AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.OpenCrate);
  }


  public void Close() {
    gameObject.SetActive(false);

    if (CanvasManager.instance != null) {
      CanvasManager.LayerCullingShow(CanvasManager.CanvasCullLayer.CanvasShop);
      CanvasManager.LayerCullingShow(CanvasManager.CanvasCullLayer.CanvasMutations);
      CanvasManager.LayerCullingShow(CanvasManager.CanvasCullLayer.CanvasPause);
      CanvasManager.LayerCullingShow(CanvasManager.CanvasCullLayer.CanvasCrateDetails);
      CanvasManager.LayerCullingShow(CanvasManager.CanvasCullLayer.CanvasSettings);
    }
  }


  private void ClickNext(EpicButton btn) {
    if (_dropsRemaining == 0) {
      Close();
    } else {
      if (btn != null) AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.ContinueCrate);
      mutationIcon.gameObject.SetActive(true);

			//data
			Mutation mutationData = _crate.mutationDrops[_mutationDropIndex];

      mutationIcon.StopBarAnimation();
			mutationIcon.Setup(mutationData);
      mutationIcon.UpdateBarProgress(mutationData.previousCount, mutationData.itemsRequiredForNextLevel);

			// A maxed mutation never shows the free-level text, even when it has enough items.
			bool canUpgrade = mutationData.hasEnoughItemsToUpgrade && !mutationData.isMaxed;
			if (canUpgrade) {
        textUpgradeAvailable.gameObject.SetActive(true);
        textUpgradeAvailable.text = "Free Level Available!";
      } else {
        textUpgradeAvailable.gameObject.SetActive(false);
      }

			//text - rarity
      textRarity.text = mutationData.rarity.ToString();
			textRarity.color = Mutation.GetRarityColor(mutationData.rarity);

			//text - mutation qty
			int drops = _crate.mutationDropCounts[_mutationDropIndex];
			int dropsCounted = mutationData.count - mutationData.previousCount;	//if you already have 10 (max) and get 2 more, the 2 still animate.  Not ideal, but it really doesn't happen often as crate drops are weighted to lower tiers
			// Example: the crate drops 3 and the count goes from 8 to 10, so 2 are counted and 1
			// is extra.
			int dropsCountedAsExtra = drops - dropsCounted;

			//-text-name
			textMutationName.text = mutationData.name;

			//-text-qty
			string inlinePackbit = EpicUtils.AddTextColor(GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_OpenCrate_RightOfIcon, true), Mutation.GetRarityColor(mutationData.rarity));
      // Left empty when none of the drops was counted.
      textMutationQty.text = dropsCounted > 0 ? inlinePackbit + "+" + (dropsCounted) : string.Empty;

			//NEW
      mutationIcon.panelNew.SetActive(mutationData.shouldShowUnseenMarkInCrate);

			//-text-biobits
			textBioBits.text = string.Empty;
			if (dropsCountedAsExtra > 0) {
				//inlines
				string inlineBiobit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit, false);
        string inlineMaxMsg = EpicUtils.AddTextColor(GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_OpenCrate_MaxMsg, true), Mutation.GetRarityColor(mutationData.rarity));

				//text
        int biobitsEarned = mutationData.biobitsPerExtraMutation * dropsCountedAsExtra;
        string textMaxMsg = inlineMaxMsg + "+" + dropsCountedAsExtra + " above Max!";
				string textGoldBiobits = inlineBiobit + EpicUtils.AddCommas(biobitsEarned);
				textBioBits.text = textMaxMsg + "\n" + textGoldBiobits + " earned";
			}

      //stop slide in anim if there was one, then start another slide in
      if (_slideMutationInRoutine != null) {
        StopCoroutine(_slideMutationInRoutine);
        _slideMutationInRoutine = null;
      }
      // The coroutine runs up to its first yield inside StartCoroutine, so it reads the drop count
      // before the index is advanced below.
      _slideMutationInRoutine = SlideMutationInRoutine();
      StartCoroutine(_slideMutationInRoutine);

			// The advance comes after the coroutine starts, so both this method and the routine
			// use the same drop.
			_mutationDropIndex++;
			_dropsRemaining--;

      // Blank on the last drop, and the next click then closes.
      textCrateQty.text = (_dropsRemaining > 0) ? _dropsRemaining + " left in Crate" : string.Empty;
    }
  }

  private IEnumerator SlideMutationInRoutine() {
  	// Read before the first yield, while _mutationDropIndex still points at the drop shown by
  	// ClickNext.
  	int drops = _crate.mutationDropCounts[_mutationDropIndex];

    RectTransform rect = panelMutation.GetComponent<RectTransform>();
    // Slides the panel in from two screen widths to the right over 0.25 seconds.
    // Nested in this routine, so stopping it for the next drop stops the slide too.
    yield return UITools.SlideElementRoutine(rect, new Vector2(Screen.width * 2f, 0), Vector2.zero, 0.25f);

    //particles
    ParticleManager.instance.CreateParticle(ParticleManager.ParticleType.UpgradeFlourish, Vector2.zero, 0, loaderParticles, loaderParticles, true, CanvasManager.CanvasSortingLayer.OpenCrate.ToString(), 3);

    yield return new EpicUtils.WaitForRealSeconds(0.15f);

    // Animates the progress bar by this drop's count after the slide, the particles and a short
    // wait.
    mutationIcon.AnimateProgress(drops);
  }

}
