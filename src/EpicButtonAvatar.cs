/*
 * Beast selection button that joins the BeastAvatars toggle group in Awake, so selecting one
 * deselects the others. Its unlocked, maxed and completed-difficulty values are read from
 * BeastDataManager by beastType on each access, with nothing cached. Inside a ScrollRect it
 * forwards drag events to it, and it drops a click if the scroll position moved too far between
 * pointer down and click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EpicButtonAvatar : EpicButton, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public BeastManager.BeastType beastType;
	public Sprite colorHead;
	public bool tempLock;
	public GameObject imageStar;

	[Tooltip("If this button is part of a ScrollRect")]
	public ScrollRect parentScrollRect;

	private float _lastScrollPosition;

	public bool isUnlocked {
		get {
			if (beastData == null) {
				return false;
			}
			
			return beastData.isUnlocked;
		}
	}

	public bool isMaxed {
		get {
			if (beastData == null) {
				return false;
			}

			return beastData.difficultyComplete >= EpicConstants.Difficulty.EightStar;
		}
	}

	/// <summary>
	/// Looked up on every access, and the other properties call it again, so each check fetches
	/// separately.
	/// </summary>
	public BeastData beastData {
		get {
			return BeastDataManager.instance.GetBeastDataByType(beastType);
		}
	}

	public EpicConstants.Difficulty difficultyCompleted {
		get {
			if (beastData == null) {
				// With no data, this returns None.
				return EpicConstants.Difficulty.None;
			}
			return beastData.difficultyComplete;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		SetGroup(EpicButton.BtnGroups.BeastAvatars);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (parentScrollRect != null) {
			parentScrollRect.OnBeginDrag(eventData);
		}
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if (parentScrollRect != null) {
			parentScrollRect.OnDrag(eventData);
		}
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		if (parentScrollRect != null) {
			parentScrollRect.OnEndDrag(eventData);
		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (parentScrollRect != null) {
			// don't allow a click if we've scrolled the parent ScrollRect.
			float change = Mathf.Abs(parentScrollRect.horizontalNormalizedPosition - _lastScrollPosition);
			if (change > 0.06f) {
				return;
			}
		}
		base.OnPointerClick(eventData);
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		if (parentScrollRect != null) {
			// Stored for the comparison in OnPointerClick.
			_lastScrollPosition = parentScrollRect.horizontalNormalizedPosition;
		}
		
		base.OnPointerDown(eventData);
	}

	public void Unlock()
	{
		if (beastData != null) {
			beastData.isUnlocked = true;
			ShowAsUnlocked();
		}
	}

	public void ShowAsUnlocked()
	{
		// Needs btnAnimator assigned; the base class's fallback to this object's Animator is not
		// used here.
		btnAnimator.SetBool("Alternate", false);
	}

	public void ShowAsLocked()
	{
		btnAnimator.SetBool("Alternate", true);
	}
}
