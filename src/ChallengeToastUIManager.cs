/*
 * Shows a toast each time a challenge reaches full progress. The ChallengeManager event handler
 * activates the object, queues the challenge and starts the playback coroutine only if one is not
 * already running. That coroutine takes challenges off the queue one at a time, sets up the toast,
 * then runs the slide-in, checkmark fill, pause and slide-out sequence. When the queue is empty it
 * clears _isPlayingToasts and deactivates the object, so _isPlayingToasts is the shared flag that
 * keeps a second coroutine from draining the same queue.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// For displaying popups when a user completes a Challenge
public class ChallengeToastUIManager : MonoBehaviour {
	
	#region Member Variables
		const float Slide_In_Seconds = 0.6f;
		const float Slide_Out_Seconds = 0.4f;
		public const float Checkmark_Fill_Seconds = 0.6f;

		// The main wrapper for the UI
		public RectTransform rectTransformToast;
        public Image imageChallengeIcon;
		public Image imageFlash;
        public Image imageCheck;

        float _slideDistance;

        bool _isPlayingToasts;
        Queue<Challenge> _queuedChallenges;
		
		static ChallengeToastUIManager _instance;
		public static ChallengeToastUIManager instance 
		{
			get { return _instance; }
		}
	#endregion
	
	#region Unity Lifecycle
		void Awake() {
			_instance = this;
			
            // Universe : Set an event listener for Challenge Events
            ChallengeManager.onChallengeProgressFull += HandleEvent_ChallengeManager_ChallengeProgressFull;

            // The toast enters from and leaves to this many pixels left of its resting position;
            // on a 1080-pixel-wide screen that is 360.
            _slideDistance = Screen.width / 3.0f;
            _queuedChallenges = new Queue<Challenge>();
			
			// Start deactivated since the canvas group is always active, managing its own visibility
            _isPlayingToasts = false;
			Close();
		}

		/// <summary>
		/// The event is static, so without unsubscribing it would keep calling into this destroyed
		/// instance.
		/// </summary>
		void OnDestroy() {
			ChallengeManager.onChallengeProgressFull -= HandleEvent_ChallengeManager_ChallengeProgressFull;
		}
	#endregion
	
	#region Event Handlers
        void HandleEvent_ChallengeManager_ChallengeProgressFull(Challenge challenge) {
            // Activation comes first because Unity cannot start a coroutine on an inactive
            // GameObject.
            Open();
            _queuedChallenges.Enqueue(challenge);
            if (!_isPlayingToasts) {
                StartCoroutine(PlayQueuedToastsRoutine());
            }
        }
	#endregion
	
	#region Class Methods
        IEnumerator PlayQueuedToastsRoutine() {
            _isPlayingToasts = true;
            // Challenges enqueued while a toast is still animating are picked up by this same
            // loop.
            while (_queuedChallenges.Count > 0) {
                Challenge nextChallenge = _queuedChallenges.Dequeue();
                PopulateToast(nextChallenge);
                yield return StartCoroutine(SlideInOutRoutine());
            }
            _isPlayingToasts = false;
            Close();
            yield break;
        }

        void PopulateToast(Challenge challenge) {
            // The category's integer value is used directly as the index into the icon array.
            imageChallengeIcon.sprite = ChallengesUIManager.instance.challengeIcons[(int)challenge.category];
            // Hides the flash at once and empties the check, so no state is left over from the
            // previous toast.
            imageFlash.CrossFadeAlpha(0.0f, 0.0f, true);
            imageCheck.fillAmount = 0.0f;
        }

        IEnumerator SlideInOutRoutine() {
            yield return UITools.SlideElementRoutine(rectTransformToast, new Vector2(-_slideDistance, 0.0f), Vector2.zero, Slide_In_Seconds);
            
			float percentComplete = 0.0f;
            // Real time is used so the animation still runs when Time.timeScale is zero.
            float startTime = Time.realtimeSinceStartup;
            imageCheck.fillAmount = percentComplete;
            AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.ChallengeComplete);
            while (percentComplete < 1.0f) {
                percentComplete = (Time.realtimeSinceStartup - startTime) / Checkmark_Fill_Seconds;
                // Both values rise until the halfway point and then fall back to zero. At 0.3 s,
                // percentComplete is 0.5, so the scale peaks at 1.1 and the flash alpha at 0.85.
                float percentDistanceToZero = percentComplete < 0.5f ? percentComplete : 1.0f - percentComplete;
                percentDistanceToZero *= 0.2f;
                rectTransformToast.localScale = new Vector3(1.0f + percentDistanceToZero, 1.0f + percentDistanceToZero, 1.0f);
                float alpha = percentComplete < 0.5f ? percentComplete : 1.0f - percentComplete;
                alpha *= 1.7f;
                imageFlash.CrossFadeAlpha(alpha, 0.0f, true);
                imageCheck.fillAmount = percentComplete;
                yield return null;
            }
            // The last frame can push percentComplete past 1, so the scale and fill are set to
            // their exact end values.
            rectTransformToast.localScale = Vector3.one;
            imageCheck.fillAmount = 1.0f;

            yield return new EpicUtils.WaitForRealSeconds(2.1f);
            yield return UITools.SlideElementRoutine(rectTransformToast, rectTransformToast.anchoredPosition, new Vector2(-_slideDistance, 0.0f), Slide_Out_Seconds);
        }

		public void Close() {
			gameObject.SetActive(false);
		}
		
		public void Open() {
			gameObject.SetActive(true);
		}
	#endregion
}
