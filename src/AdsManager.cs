/*
 * Plays a Unity Ads rewarded video and reports its outcome through caller-supplied callbacks,
 * showing a sad-style notification when the matching callback is null. A caller runs
 * FindAndPlayAdRoutine as a coroutine, which stores the callbacks, requests the ad, then yields
 * each frame until adComplete is set. Awake publishes this component as the static instance. The
 * callbacks are shared properties, so a second routine started early replaces them.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;

public class AdsManager : MonoBehaviour 
{
	public enum AdProvider {
		UnityAds,
		StartApp
	}

	private static AdsManager _instance; 
	public AdsManager() {}

	public static AdsManager instance { get { return _instance; }}

	private Action completeAction { get; set; }
	private Action skippedAction  { get; set; }
	private Action failedAction   { get; set; }
	private bool adComplete { get; set; }

	private void Awake() {
		_instance = this;
	}

	/// <summary>
	/// Must run through StartCoroutine; the waiting caller resumes only after one outcome callback
	/// has run.
	/// </summary>
	public IEnumerator FindAndPlayAdRoutine (Action completeFunction, Action skippedFunction = null, Action failedFunction = null) {
		completeAction = completeFunction;
		skippedAction  = skippedFunction;
		failedAction   = failedFunction;

		AdProvider provider = AdProvider.UnityAds;
		// Reset before showing, because ShowUnityAd may set it true synchronously when no ad is
		// ready.
		adComplete = false;

		switch (provider) {
			case AdProvider.UnityAds:
				ShowUnityAd();
				break;
			case AdProvider.StartApp:
				break;
		}

		// Wait for ad to complete
		while (!adComplete) {
			yield return null;
		}
	}

	private void ShowUnityAd () 
	{
		// General readiness, then the "rewardedVideo" placement; either failing reports failure at
		// once without showing anything.
		if (!Advertisement.IsReady()) {
			ShowAdFailed();
			adComplete = true;
            return;
        }

		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions { resultCallback = HandleAdCallback_UnityAds };
			Advertisement.Show ("rewardedVideo", options);
		} else {
			ShowAdFailed();
			adComplete = true;
		}
	}

	private void HandleAdCallback_UnityAds (ShowResult result) 
	{
		switch (result) {
		case ShowResult.Finished:
			ShowAdComplete();
			break;
		case ShowResult.Skipped:
			ShowAdSkipped();
			break;
		case ShowResult.Failed:
			ShowAdFailed();
			break;
		default:
			ShowAdFailed();
		    break;
		}

		// Set after the outcome callback, so the waiting loop exits on its next frame check.
		adComplete = true;
	}

	private void ShowAdComplete () 
	{
		if (completeAction != null) {
			completeAction();
		} else {
			NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkSad, new Layout_PlinkSad_Params("Ad Complete!", "Ad complete but nothing happened. This is probably a bug!"));
		}
	}

	private void ShowAdSkipped () 
	{
		if (skippedAction != null) {
			skippedAction();
		} else {
			NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkSad, new Layout_PlinkSad_Params("Ad Skipped!", "Please complete the entire video!"));
		}
	}

	private void ShowAdFailed () 
	{
		if (failedAction != null) {
			failedAction();
		} else {
			NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_PlinkSad, new Layout_PlinkSad_Params("Ad Load Failed!", "Please check your internet connection or try again later."));
		}
	}
}
