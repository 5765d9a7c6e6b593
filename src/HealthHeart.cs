/*
 * Tracks whether a heart counts as full and fires the matching animator trigger on each
 * transition. isFull is reset to false on every enable, without firing a trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthHeart : MonoBehaviour {

	public Image healthHeartFullImage;
    public Image healthHeartEmptyImage;
    private Animator _healthHeartAnimator;
	public Animator healthHeartAnimator {
		get {
			return _healthHeartAnimator;
		}
	}

	private bool _isFull;
	public bool isFull {
		get {
			return _isFull;
		}
	}

	void Awake () {
		_isFull = false;

		_healthHeartAnimator = GetComponent<Animator>();
	}

	void OnEnable() {
		_isFull = false;
	}

	public void TransitionToFull () {
		_isFull = true;

		_healthHeartAnimator.SetTrigger("TransitionToFull");
	}

	public void TransitionToEmpty () {
		_isFull = false;

		_healthHeartAnimator.SetTrigger("TransitionToEmpty");
	}
}
