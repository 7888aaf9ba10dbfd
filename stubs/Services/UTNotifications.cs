// Stand-in for the UTNotifications plugin: the notification manager (keeps and prints the schedule), a small
// JSONNode parse, TimeUtils, and the sample UI's Popup.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UTNotifications
{
    // A parsed JSON value (wraps System.Text.Json); malformed text throws.
    public class JSONNode
    {
        readonly JsonNode node;

        JSONNode(JsonNode node) { this.node = node; }

        public static JSONNode Parse(string aJSON) { return new JSONNode(JsonNode.Parse(aJSON)); }

        public override string ToString() { return node == null ? "null" : node.ToJsonString(); }
    }

    public class ReceivedNotification { }

    public delegate void OnNotificationClickHandler(ReceivedNotification notification);

    // One entry of the schedule (stand-in only: the device would hold these).
    public class ScheduledNotification
    {
        public int id, triggerInSeconds, intervalSeconds; // intervalSeconds 0: once
        public string title, text;
    }

    public class Manager
    {
        public static Manager Instance = new Manager();

        // Nothing is ever clicked in the stand-in, so handlers are not kept.
        public event OnNotificationClickHandler OnNotificationClicked { add { } remove { } }
        public List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public bool Initialize(bool willHandleReceivedNotifications)
        {
            return true;
        }

        public void CancelAllNotifications()
        {
            Scheduled.Clear();
            Engine.Print("[notification] all cancelled");
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData,
            string notificationProfile, int badgeNumber, ICollection buttons)
        {
            Add(new ScheduledNotification { id = id, triggerInSeconds = triggerInSeconds, title = title, text = text });
        }

        public void ScheduleNotificationRepeating(int firstTriggerInSeconds, int intervalSeconds, string title, string text, int id,
            IDictionary<string, string> userData, string notificationProfile, int badgeNumber, ICollection buttons)
        {
            Add(new ScheduledNotification { id = id, triggerInSeconds = firstTriggerInSeconds, intervalSeconds = intervalSeconds, title = title, text = text });
        }

        // A new notification replaces one with the same id, as on the device.
        void Add(ScheduledNotification n)
        {
            Scheduled.RemoveAll(s => s.id == n.id);
            Scheduled.Add(n);
            Engine.Print("[notification] #" + n.id + " in " + n.triggerInSeconds + " s"
                + (n.intervalSeconds > 0 ? ", every " + n.intervalSeconds + " s" : "") + ": " + n.title + ": " + n.text);
        }
    }

    public static class TimeUtils
    {
        public static int DaysToSeconds(int days) { return days * 24 * 60 * 60; }
    }

    // The sample's popup menu: each item is a child button, named after its label, that runs its action.
    public class Popup : MonoBehaviour
    {
        public void AddItem(string label, UnityAction action)
        {
            var item = new GameObject(label, typeof(RectTransform));
            item.transform.SetParent(transform, false);
            item.AddComponent<Button>().onClick.AddListener(action);
            var text = new GameObject("Text", typeof(RectTransform));
            text.transform.SetParent(item.transform, false);
            text.AddComponent<Text>().text = label;
        }
    }
}
