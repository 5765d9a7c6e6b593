/// It imports UnityEngine.EventSystems so the EventSystem can watch for taps on the button
/// To use, there must be a registered EventSystem and GraphicsRaycaster on the
/// canvas that this button is parented to.
///
/// The Animator is the one dragged into btnAnimator, or the one on this GameObject if none is set.
/// It is driven by the int parameter "State" (Normal, Pressed, Disabled),
/// the bool parameter "Toggled" and the bool parameter "Alternate".
///
/// This script will notify the animator which frame it should show, while the Animator takes
/// care of everything else like animation states and transitions.
///
/// Creating:
///   To create a toggle-able button, call SetGroup() with a group other than BtnGroups.None.
///   When the button is clicked, setting "selectedInGroup" to true will toggle the button
///   All other buttons in the group will get "selectedInGroup" to false, turning them off
///   To get the selected item in a group, call GetSelectedBtnInGroup(EpicButton.BtnGroups groupIdParam).
/// 
///	  Clicks on a button that is already selected are ignored while preventClickIfSelected is true.
///	  By default this is set to true.
///	  If not wanted, you can set this variable to false to allow clicking buttons that
///	  are already selected.

using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The Animator and the int-param dictionary are both picked up in Awake, so the members that use
/// them need Awake to have run first.
/// </summary>
public class EpicButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	#region Variables and Properties

	public delegate void EpicButtonEvent(EpicButton btn);
	public delegate void EpicToggleEvent(bool toggled);
	
	public AudioManager.UISoundTypes clickSoundType;
	
	// If our animator is not on this GameObject
	[Tooltip("If the button's Animator is not on this gameObject, drag the Animator here")]
	public Animator btnAnimator;

	public bool startDisabled;

	[Tooltip("Values > 0 will scale this button down to that percent on PointerDown")]
	public float scalePercent;
	[Tooltip("Optional GameObject reference if we only want to scale a specific internal child of this button")]
	public GameObject scaleObject;


	public enum BtnStates {
		Normal,
		Pressed,
		Disabled
	};

	public enum BtnGroups {
		None,
		WaveOverMutationOption,
		BeastAvatars,
		Difficulty,
		GameHubTabs,
		ShopCategories
	};

	public bool preventClickIfSelected = true;

	private bool _closeTutorialOnPointerDown;
	private bool _closeTutorialOnClick;

	private BtnGroups _groupId;
	public BtnGroups groupId {
		get { return _groupId; }
	}
	
	private bool _interactable;
	private bool _selectedInGroup;
	private Animator _animator;
	private float _timeStampLastDisabledTap;

	/// <summary>
	/// One registry shared by every instance. SetGroup adds the caller each time it runs, so
	/// calling it twice lists the button twice.
	/// </summary>
	private static Dictionary<BtnGroups, List<EpicButton>> _btnGroups = new Dictionary<BtnGroups, List<EpicButton>>();

	public bool selectedInGroup {
		get {
			return _selectedInGroup;
		}
		set {
			// Buttons with no group ignore selection, and their getter stays false.
			if (groupId == BtnGroups.None) {
				return;
			}
			
			// Every button in the group is cleared first, including this one. The assignment below
			// then sets this button back to true, leaving it as the only one selected.
			if (value) {
				DeselectAllInGroup(groupId);
				SetToggle(true);
			}
			else {
				SetToggle(false);
			}
			
			_selectedInGroup = value;
		}
	}
	
	public bool interactable {
		get {
			return _interactable;
		}
		set {
			// Only this object's own active flag is checked. When it is off, nothing changes and
			// no event fires.
			if (!gameObject.activeSelf) {
				Debug.LogError("Attempting to set EpicButton " + name + " interactable state but button is disabled!");
				return;
			}
			
			_interactable = value;
			
			if (value) {
				SetState(BtnStates.Normal);
				if (onEnabled != null) { onEnabled(this); }
			}
			else {
				SetState(BtnStates.Disabled);
				if (onDisabled != null) { onDisabled(this); }
			}
		}
	}

	public bool closeTutorialOnPointerDown {
		get {
			return _closeTutorialOnPointerDown;
		}
		set {
			_closeTutorialOnPointerDown = value;
		}
	}

	public bool closeTutorialOnClick {
		get {
			return _closeTutorialOnClick;
		}
		set {
			_closeTutorialOnClick = value;
		}
	}

	public virtual bool alternateState {
		get {
			// Reads btnAnimator, not the fallback Animator, so this is false when none is dragged
			// in or it is not yet initialized.
			if (btnAnimator != null && btnAnimator.isInitialized) {
				return btnAnimator.GetBool("Alternate");
			}
			else {
				return false;
			}
		}
		set {
			if (btnAnimator != null && btnAnimator.isInitialized) {
				btnAnimator.SetBool("Alternate", value);
			}
		}
	}

	#endregion


	#region Events
	
	public EpicButtonEvent onClick;
	public EpicButtonEvent onDisabledClick;
	public EpicButtonEvent onPointerDown;
	public EpicButtonEvent onPointerUp;
	public EpicButtonEvent onDisabled;
	public EpicButtonEvent onEnabled;
	public EpicButtonEvent onNormalState;
	public EpicButtonEvent onPressedState;
	public EpicButtonEvent onDisabledState;
	public EpicToggleEvent onToggleChange;
	
	#endregion


	#region MonoBehaviour Functions

	protected virtual void Awake()
	{
		// Created here, so SetIntParam or GetIntParam before Awake throws.
		_intParams = new Dictionary<IntParams, int>();

		if (btnAnimator == null) {
			// If no Animator was assigned, we use the one on this GameObject
			_animator = GetComponent<Animator>();
		}
		else {
			_animator = btnAnimator;
		}
		
		// With startDisabled, _interactable keeps its default false. No Disabled state is sent and
		// onDisabled does not fire.
		if (!startDisabled) {
			interactable = true;
		}
	}
	
	void OnDisable()
	{
		// Clears the selection while hidden. SetToggle skips the animator then because the object
		// is no longer active in the hierarchy.
		selectedInGroup = false;
	}

	void OnDestroy()
	{
		// A destroyed button leaves its group, so the group's calls no longer reach it.
		if (_btnGroups.ContainsKey(_groupId)) {
			_btnGroups[_groupId].Remove(this);
		}
	}

	void OnApplicationFocus(bool focused) {
		// When focus is lost mid-press, PointerUp may never arrive. Returning to Normal stops the
		// button staying pressed.
		if (!focused && interactable) {
			SetState(BtnStates.Normal);
		}
	}

	#endregion


	#region Pointer Click Functions

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		// Disabled taps play no sound and go only to the throttled onDisabledClick.
		if (!interactable) {
			PointerDisabledClick(eventData);
			return;
		}

		PointerClick(eventData, true);
	}
	
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (!interactable) {
			return;
		}

		PointerDown(eventData);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!interactable) {
			return;
		}

		PointerUp(eventData);
	}

	public void SimulateClick() {
		// No sound, and it runs even when the button is not interactable or is already selected.
		PointerClick(null, false, false);
	}
	
	public void SimulatePointerDown() {
		// Press and release back to back, so onPointerDown and onPointerUp fire in that order.
		// This does not click.
		if (interactable) {
			PointerDown(null);
			PointerUp(null);
		}
	}
	
	private void PointerDown(PointerEventData eventData)
	{
		SetState(BtnStates.Pressed);

		// The value is used as a scale factor: 0.95 makes the button 95% of its size.
		if (scalePercent > 0) {
			if (scaleObject != null) {
				scaleObject.GetComponent<RectTransform>().localScale = new Vector3(scalePercent, scalePercent, 1f);
			}
			else {
				gameObject.GetComponent<RectTransform>().localScale = new Vector3(scalePercent, scalePercent, 1f);
			}
		}

		// One-shot: the flag is cleared so later presses do not close other hints.
		if (_closeTutorialOnPointerDown) {
			NotificationUIManager.instance.Close();
			_closeTutorialOnPointerDown = false;
		}

		if (onPointerDown != null) { onPointerDown(this); }
	}
	
	private void PointerUp(PointerEventData eventData)
	{
		SetState(BtnStates.Normal);

		if (scalePercent > 0) {
			if (scaleObject != null) {
				// Release always sets the scale to 1, not to whatever it was before the press.
				scaleObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
			}
			else {
				gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
			}
		}

		if (onPointerUp != null) { onPointerUp(this); }
	}
	
	private void PointerDisabledClick(PointerEventData eventData)
	{
		
		// We throttle the onDisabledClick events so they only get sent after a certain amount of delay
		float timeSinceLastDisabledTap = Time.realtimeSinceStartup - _timeStampLastDisabledTap;
		// Uses real time, so timeScale has no effect. Taps at 10.0s, 10.5s and 11.2s fire
		// onDisabledClick at 10.0s and 11.2s only.
		if (timeSinceLastDisabledTap > 1.0f) {
			_timeStampLastDisabledTap = Time.realtimeSinceStartup;
			if (onDisabledClick != null) { onDisabledClick(this); }
		}
		
		return;
	}
	
	private void PointerClick(PointerEventData eventData, bool playSound, bool preventThisClickIfAlreadySelected = true)
	{
		// The sound plays before the selected check, so ignored repeat clicks still make a sound.
		if (playSound && AudioManager.instance != null) {
			AudioManager.instance.PlayUISound(clickSoundType);
		}

		if (preventClickIfSelected && selectedInGroup && preventThisClickIfAlreadySelected) {
			return;
		}
		
		selectedInGroup = true;

		if (_closeTutorialOnClick) {
			NotificationUIManager.instance.Close();
			_closeTutorialOnClick = false;
		}
		
		if (onClick != null) { onClick(this); }
	}

	#endregion


	#region SelectedInGroup Functions

	public void SetGroup(BtnGroups groupIdParam)
	{
		_groupId = groupIdParam;
		
		if (!_btnGroups.ContainsKey(groupIdParam)) {
			_btnGroups.Add(groupIdParam, new List<EpicButton>());
		}
		
		_btnGroups[groupIdParam].Add(this);
	}
	
	public static void DeselectAllInGroup(BtnGroups groupIdParam)
	{
		// Throws KeyNotFoundException if no button ever joined this group.
		List<EpicButton> btnList = _btnGroups[groupIdParam];
		foreach (EpicButton btn in btnList) {
			btn.selectedInGroup = false;
		}
	}
	
	public static EpicButton GetSelectedBtnInGroup(BtnGroups groupIdParam)
	{
		// Returns the first selected button in join order, or null when none is selected.
		List<EpicButton> btnList = _btnGroups[groupIdParam];
		foreach (EpicButton btn in btnList) {
			if (btn.selectedInGroup) {
				return btn;
			}
		}
		
		return null;
	}

	#endregion


	#region Animation Functions

	protected virtual void SetToggle(bool toggled)
	{
		// While inactive, neither the Toggled flag nor onToggleChange is sent.
		if (!gameObject.activeInHierarchy) {
			// we cannot play the animation from here, when the group was reset in OnDisable
			return;
		}

		if (_animator != null) {
			_animator.SetBool("Toggled", toggled);
			if (onToggleChange != null) { onToggleChange(toggled); }
		}
	}
	
	private void SetState(BtnStates btnState)
	{
		if (_animator == null) {
			return;
		}
		
		switch (btnState) {
			case BtnStates.Normal:
				// The animator gets the enum's int value (Normal 0, Pressed 1, Disabled 2), so
				// reordering BtnStates changes what it sees.
				_animator.SetInteger("State", (int)btnState);
				if (onNormalState != null) { onNormalState(this); }
				break;
			case BtnStates.Pressed:
				_animator.SetInteger("State", (int)btnState);
				if (onPressedState != null) { onPressedState(this); }
				break;
			case BtnStates.Disabled:
				_animator.SetInteger("State", (int)btnState);
				if (onDisabledState != null) { onDisabledState(this); }
				break;
		}
	}

	#endregion

	#region Instance Tracking

	private Dictionary<EpicButton.IntParams, int> _intParams;
	
	public enum IntParams {
		ExampleInt
	};
	
	public void SetIntParam(EpicButton.IntParams param, int value) {
		_intParams[param] = value;
	}
	
	public int GetIntParam(EpicButton.IntParams param) {
		// Throws if this param was never set.
		return _intParams[param];
	}
	
	#endregion
}
