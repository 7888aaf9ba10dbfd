/*
 * Persistent singleton that starts local notifications on Start and runs first-launch work when
 * the game finishes loading. GameLoaded detects the first launch through the "IsFirstGame"
 * PlayerPrefs flag and schedules the reminder notifications once. It then calls AnalyticHelper and
 * AdsManager, so both instances must already exist.
 */
using Firebase.Messaging;
using UnityEngine;
using UTNotifications;

public class Configuration : MonoBehaviour
{
    public static Configuration instance = null;
    [HideInInspector]
    public bool gameloaded = false;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }

    public void InitSettings()
    {
    }

    void Start()
    {
        Manager.Instance.OnNotificationClicked += (UTNotifications.ReceivedNotification notification) =>
        {
        };
        Manager.Instance.Initialize(false);
    }

    public void GameLoaded()
    {
        // A missing key reads as 0, so any install that has never finished GameLoaded counts as a
        // first game.
        bool IsFirstGame = PlayerPrefs.GetInt("IsFirstGame", 0) == 0;
        gameloaded = true;
        InitSettings();

        if (IsFirstGame)
        {
            ScheduleNotification();
            PlayerPrefs.SetInt("IsFirstGame", 1);
        }

        AnalyticHelper.instance.GameLoaded(IsFirstGame);
        AdsManager.instance.SetNextAdsTime(0);
    }

    /// <summary>
    /// Cancels every notification first so repeated calls don't stack copies. Schedules one
    /// reminder after a day and three that repeat every nine days, first firing on days 3, 6 and 9,
    /// with ids 1 to 4.
    /// </summary>
    public static void ScheduleNotification()
    {
        string title = Application.productName;
        string message_start = LocalizationManager.instance.GetString("PUSH_1");
        string message_end = LocalizationManager.instance.GetString("PUSH_2");
        string message_other = LocalizationManager.instance.GetString("PUSH_3");

        Manager.Instance.CancelAllNotifications();
        Manager.Instance.ScheduleNotification(TimeUtils.DaysToSeconds(1), title, message_start, 1, null, null, -1, null);

        Manager.Instance.ScheduleNotificationRepeating(TimeUtils.DaysToSeconds(3), TimeUtils.DaysToSeconds(9), title, message_end, 2, null, null, -1, null);

        Manager.Instance.ScheduleNotificationRepeating(TimeUtils.DaysToSeconds(6), TimeUtils.DaysToSeconds(9), title, message_other, 3, null, null, -1, null);

        Manager.Instance.ScheduleNotificationRepeating(TimeUtils.DaysToSeconds(9), TimeUtils.DaysToSeconds(9), title, message_start, 4, null, null, -1, null);
    }
}
