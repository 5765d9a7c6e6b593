/*
 * Schedules and cancels crate-related local notifications through the UTNotifications manager,
 * subject to a player setting loaded from save data. Awake initializes the plugin and subscribes
 * to save loading. Start hides shown notifications and clears the badge, and regaining focus
 * clears the badge again. Turning the setting off cancels every notification id and tells
 * listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UTNotifications;
using System.Linq;

/**
 * NotificationManager
 * 
 * Helper class for scheduling and cancelling local notifications:
 * 1) If you generate a new crate, notifies you when it unlocks (in UTC time)
 * 2) If you're not unlocking a crate, reminds you to start unlocking one
 * 3) Clears your badge count (like how many pending notifications you have) when game starts up
 * 
 */
public class NotificationManager : MonoBehaviour {
    /// <summary>
    /// A delay in seconds, the same unit as the crate timer's TotalSeconds passed as a delay.
    /// </summary>
    private const int No_Crate_Unlock_Notification_Delay = 60 * 10; // 10 minutes

    private const string Standard_Notification_Profile = "biobeasts_standard";

    public delegate void NotificationSettingEvent(bool notificationsEnabled);

    /// <summary>
    /// The integer values are passed to the plugin as notification ids, and CancelAllNotifications
    /// cancels every value listed here.
    /// </summary>
    public enum NotificationId {
        CrateReady = 1,
        NoCrateUnlocking = 2,
        FreeCrateReady = 3
    }

    public static NotificationSettingEvent onNotificationSettingChange;


    private static NotificationManager _instance;

    private bool _areNotificationsOn; // requested from player


    public static NotificationManager instance {
        get { return _instance; }
    }


    public bool areNotificationsOn {
        get { return _areNotificationsOn; }
        // Turning the setting off cancels every scheduled id. Turning it on schedules nothing;
        // later calls simply stop being dropped. Listeners hear every assignment, including ones
        // that set the same value again.
        set {
            _areNotificationsOn = value;
            if (!_areNotificationsOn) CancelAllNotifications();

            if (onNotificationSettingChange != null)
                onNotificationSettingChange(_areNotificationsOn);
        }
    }


    void Awake() {
        _instance = this;

        // Initialized in Awake so the plugin is set up before Start hides notifications and resets
        // the badge.
        UTNotifications.Manager.Instance.Initialize(false, 0, false);

        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
    }

    void Start() {
        UTNotifications.Manager.Instance.HideAllNotifications();
        ResetBadgeCount();
    }

    void OnApplicationFocus(bool hasFocus) {
        if (hasFocus) {
            ResetBadgeCount();
        }
    }

    public void ScheduleCrateReadyNotification(Crate crate, DateTime utcNow) {
        // Whole seconds until the crate unlocks, truncated, e.g. 90.7 seconds becomes 90.
        int fireAt = (int)crate.GetTimeLeft(utcNow).TotalSeconds;

        if (crate.tier == Crate.Tier.Free) {
            ScheduleNotification(
                fireAt,
                "BioBeasts",
                "Your " + crate.tier + " Crate is ready to open!",
                NotificationId.FreeCrateReady);
        } else {
            ScheduleNotification(
                fireAt,
                "BioBeasts",
                "Your " + crate.tier + " Crate is ready to open!",
                NotificationId.CrateReady);

            // A non-free crate is now unlocking, so any pending reminder to start one is
            // withdrawn.
            CancelNotification(NotificationId.NoCrateUnlocking);

        }

        

        IncreaseBadgeCount();
    }

    public void TryNoCrateUnlockingNotification() {
        // The reminder is scheduled only when PlayerManager reports a crate could be started.
        if (PlayerManager.instance.canStartUnlockingAnyCrate) {
            ScheduleNotification(
                No_Crate_Unlock_Notification_Delay,
                "BioBeasts",
                "Don't forget to start unlocking a Crate!",
                NotificationId.NoCrateUnlocking);

        }
    }

    private void ScheduleNotification(int delay, string title, string text, NotificationId id) {
        // When notifications are off, requests are dropped without being queued.
        if (areNotificationsOn)
        UTNotifications.Manager.Instance.ScheduleNotification(delay, title, text, (int)id, null, Standard_Notification_Profile);
    }

    private void CancelNotification(NotificationId id) {
        UTNotifications.Manager.Instance.CancelNotification((int)id);
    }

    private void CancelAllNotifications() {
        IEnumerable<NotificationId> notificationIds = EpicUtils.GetEnumValues<NotificationId>();
        foreach (NotificationId id in notificationIds) {
            CancelNotification(id);
        }
    }

    /// <summary>
    /// Reads the current badge and adds one, e.g. 2 becomes 3; does nothing while notifications are
    /// off.
    /// </summary>
    private void IncreaseBadgeCount() {
        if (areNotificationsOn) {
            int badgeNumber = UTNotifications.Manager.Instance.GetBadge();
            UTNotifications.Manager.Instance.SetBadge(badgeNumber + 1);
        }
    }

    private void ResetBadgeCount() {
        UTNotifications.Manager.Instance.SetBadge(0);
    }


    #region Events

    private void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob saveBlob) {
        // Uses the property setter, so loading a save can cancel notifications and fires the
        // setting event.
        areNotificationsOn = saveBlob.notificationsOn;
    }

    #endregion
}
