/*
 * Schedules and cancels the game's local device notifications around app pauses, quits and the
 * player's on/off setting. The on/off flag is loaded from persistent storage when the class is
 * first used and saved again each time it is toggled. Init clears anything left pending and hooks
 * pause and quit events. Leaving the app schedules a repeating reminder plus optional health and
 * garbage alerts, and returning cancels them.
 */
using System;
using System.Linq;
using Assets.Plugins.LocalNotifications;
using Assets.Scripts.Base.Services.UI.ViewModel;
using RaceForNuts;
using DevToDev;
using UnityEngine;

/// <summary>
/// Manages local notifiaction to the device according to settings
/// </summary>
public static class NotificationsManager
{
    /// <summary>
    /// The same three ids are used to schedule and to cancel, so each must stay distinct or one
    /// cancel would remove another alert.
    /// </summary>
    public const int HealthChargeId = 1;
    public const int CommonRepeatingNotification = 2;
    public const int GarbageCollectionNotification = 3;

    public static BindingProperty<bool> IsActive = new BindingProperty<bool>();

    static NotificationsManager()
    {
        IsActive.Value = PersistentStorage.data.NotificationState;
    }

    public static bool ChangeState()
    {
        IsActive.Value = !IsActive.Value;
        // Saved at once so the toggle survives a restart.
        PersistentStorage.data.NotificationState = IsActive;
        PersistentStorage.Save();

        if (!IsActive)
        {
            ClearNotification();
        }
        else
        {
            SetupNotifications();   
        }
    
        return IsActive;
    }

    public static void Init()
    {
        // Clears alerts scheduled by an earlier session, because the player is now in the app.
        ClearNotification();
        UnityEvents.ApplicationPause += OnPause;
        UnityEvents.ApplicationQuit += OnQuit;
    }

    public static void ClearNotification()
    {
        LocalNotification.CancelNotification(CommonRepeatingNotification);
        LocalNotification.CancelNotification(HealthChargeId);
        LocalNotification.CancelNotification(GarbageCollectionNotification);
    }

    public static void OnPause(bool state)
    {
        // True means the app is going to the background, so alerts are scheduled; on resume they
        // are cleared so none fire during play.
        if(state)
            SetupNotifications();
        else
            ClearNotification();
    }

    public static void OnQuit()
    {
        SetupNotifications();
    }

    public static void SetupNotifications()
    {
        var healthData = DataBase.instance.ResourcesData.Health.Value.Data;
        
        CustomEventParams eventParams = new CustomEventParams();
        eventParams.AddParam("HealthCount", healthData.Count);
        // The Exit analytics event is sent before the IsActive check, so it is logged even when
        // notifications are off.
        Analytics.CustomEvent("Exit", eventParams);
        
        // The health alert is sent only when TimeLeft exceeds 60, so a charge close to finishing
        // gets no alert.
        if (!IsActive)
            return;
        
        //Add notification about repeating
        SetRepeatingNotification();

        //Add notification about charged HP
        if(healthData.TimeLeft > 60.0f)
            LocalNotification.SendNotification(
                HealthChargeId, 
                DataBase.instance.ResourcesData.Health.Value.ChargedTime, 
                LocalizationDB.Localize("@HealthNotification.Title"), 
                LocalizationDB.Localize("@HealthNotification.Message"), Color.red, showInForeground: true, sound: true, smallIcon:"app_icon");
        

        //Add notification about garbage
        var garbage = DataBase.instance.ResourcesData.Garbage.Value;
        if (garbage.ChargedTime > DateTime.UtcNow)
        {
            // Counts the false entries, e.g. 4 false gives 4 < 5 and schedules the alert, while 5
            // skips it.
            if (PersistentStorage.data.RemovedGargabe.Count(b => !b) < 5)
                LocalNotification.SendNotification(
                    GarbageCollectionNotification,
                    garbage.ChargedTime,
                    LocalizationDB.Localize("@GarbageNotification.Title"),
                    LocalizationDB.Localize("@GarbageNotification.Message"), Color.red,
                    showInForeground: true, sound: true, smallIcon: "app_icon");
        }
    }

    public static void SetRepeatingNotification()
    {
        LocalNotification.SendRepeatingNotification(
            CommonRepeatingNotification,
            Config.RepeatingNotificationDelay,
            Config.RepeatingNotificationTimeout,
            LocalizationDB.Localize("@RepeatingNotification.Title"),
            LocalizationDB.Localize("@RepeatingNotification.Message"),Color.green, true, true, true, "app_icon");
    }
}
