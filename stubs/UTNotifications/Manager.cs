// Stand-in for UTNotifications.Manager: posts no system notification; keeps and prints the scheduled notifications and the badge number.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class Manager
    {
        private class ScheduledNotification
        {
            public string title;
            public string text;
            public DateTime fireTimeUtc;
        }

        private static Manager _instance;

        private readonly Dictionary<int, ScheduledNotification> _scheduled = new Dictionary<int, ScheduledNotification>();
        private bool _initialized;
        private int _badge;

        public static Manager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Manager();
                }
                return _instance;
            }
        }

        private Manager()
        {
        }

        /// <summary>
        /// Ignores all three arguments and always reports success, while the UTNotifications
        /// manager uses them to set up received-notification handling and notification ids.
        /// </summary>
        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
        {
            _initialized = true;
            Debug.Log("Notifications: initialized");
            return _initialized;
        }

        /// <summary>A notification with the id of a pending one replaces it.</summary>
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null)
        {
            if (!_initialized)
            {
                Debug.LogWarning("Notifications: not initialized, notification " + id + " dropped");
                return;
            }

            // userData is dropped and notificationProfile is only printed, whereas UTNotifications
            // attaches both to the posted notification.
            _scheduled[id] = new ScheduledNotification
            {
                title = title,
                text = text,
                fireTimeUtc = DateTime.UtcNow.AddSeconds(triggerInSeconds)
            };
            Debug.Log("Notifications: #" + id + " in " + triggerInSeconds + " s [" + notificationProfile + "] " + title + ": " + text);
        }

        public void CancelNotification(int id)
        {
            if (_scheduled.Remove(id))
            {
                Debug.Log("Notifications: #" + id + " cancelled");
            }
        }

        /// <summary>Clears the notifications already due, as if dismissed from the tray.</summary>
        public void HideAllNotifications()
        {
            DateTime now = DateTime.UtcNow;
            List<int> shown = new List<int>();
            foreach (KeyValuePair<int, ScheduledNotification> entry in _scheduled)
            {
                if (entry.Value.fireTimeUtc <= now)
                {
                    shown.Add(entry.Key);
                }
            }
            foreach (int id in shown)
            {
                Debug.Log("Notifications: hid #" + id + " " + _scheduled[id].title + ": " + _scheduled[id].text);
                _scheduled.Remove(id);
            }
            Debug.Log("Notifications: " + shown.Count + " shown hidden, " + _scheduled.Count + " pending");
        }

        public int GetBadge()
        {
            return _badge;
        }

        public void SetBadge(int badgeNumber)
        {
            _badge = Math.Max(0, badgeNumber);
            Debug.Log("Notifications: badge " + _badge);
        }
    }
}
