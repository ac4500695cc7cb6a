/*
 * Schedules local notifications through LocalNotification. With internalOnly set, the entries
 * configured in the inspector are scheduled when the app pauses or quits. Otherwise each
 * sendInNotification call reschedules those entries plus every message collected so far. Each
 * scheduling pass first clears older notifications, then hands out ids in sequence from zero,
 * inspector entries first. The static main field exposes the most recently awakened instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public struct NotificationObj
{
    public string title;
    public string message;
    public NotificationTimer timer;

    /// <summary>
    /// Holds the delay for code-created entries; only the constructor fills it.
    /// </summary>
    [HideInInspector]
    public float timerInFloat;

    public NotificationObj(string title,string message,float timer)
    {
        this.title = title;
        this.message = message;
        // Code-created entries leave timer at zero, and SetPeriodicNotification reads timerInFloat
        // for them.
        this.timer = NotificationTimer.zero;
        this.timerInFloat = timer;
    }
}
public class PushNotification : MonoBehaviour
{
    public static PushNotification main;
    public NotificationObj[] notificationObj;

    /// <summary>
    /// When true, sendInNotification does nothing and scheduling happens only on pause or quit.
    /// </summary>
    public bool internalOnly = true;

    private List<NotificationObj> externalNotificationObj = new List<NotificationObj>();

    void Awake()
    {
        main = this;
        // Removes notifications with ids 0 to notificationObj.Length - 1.
        ClearPeriodicNotification();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        
        // pauseStatus is true when the app goes to the background, and resuming schedules nothing.
        if (pauseStatus)
        {
            if (internalOnly)
                SetPeriodicNotification();
        }
    }

    void OnApplicationQuit()
    {
        if (internalOnly)
            SetPeriodicNotification();
    }

    public void sendInNotification(string title,string message,float time)
    {
        if (internalOnly)
            return;

        // A message is matched by its text only, so a repeated message is dropped even if its
        // title or delay differs.
        if (externalNotificationObj.Count > 0)
        {
            bool exists = false;
            for (int i = 0; i < externalNotificationObj.Count;i++)
            {
                if (message.Equals( externalNotificationObj[i].message))
                {
                    exists = true;
                    break;
                }
            }

            if (!exists)
            {
                externalNotificationObj.Add(new NotificationObj(title, message, time));
            }
        }
        else
        {
            externalNotificationObj.Add(new NotificationObj(title, message, time));
        }
        
       

        if (!internalOnly)
            SetPeriodicNotification();
        
    }
    private void SetPeriodicNotification()
    {
        // i is the id shared by both loops: with three inspector entries they get 0, 1 and 2, and
        // the first external message gets 3.
        int  i = 0;
        ClearPeriodicNotification();
        if (notificationObj.Length > 0)
        {
            for (int j = 0; j < notificationObj.Length; j++)
            {
                // The timer enum is cast to int and used as the delay.
                sendNotification(notificationObj[j].title, notificationObj[j].message,(int)notificationObj[j].timer, i);
                i++;
            }
        }

        if (internalOnly)
            return;

        if (externalNotificationObj.Count > 0)
        {            
            for (int j = 0; j < externalNotificationObj.Count; j++)
            {
                sendNotification(externalNotificationObj[j].title, externalNotificationObj[j].message, externalNotificationObj[j].timerInFloat, i);
                i++;
            }
        }
    }

    private void sendNotification(string title, string message, float time, int id)
    {
        // The long cast drops the fraction, so 2.9 becomes 2.
        LocalNotification.SendNotification(id, title, message,(long)time);
    }

    public void sendRepeatingNotfication(string title, string message, long time, int id)
    {
        // Passes straight through, leaving the stored lists and id sequence untouched.
        LocalNotification.SendRepeatingNotification(id, title, message, time);
    }

    private void SetLocalNotification(string title, string text, float seconds)
    {
    }

    private void ClearPeriodicNotification()
    {
        if (notificationObj.Length > 0)
        {
            for (int i = 0; i < notificationObj.Length; i++)
            {
                LocalNotification.ClearNotification(i);
            }
            
        }
    }
  
}
