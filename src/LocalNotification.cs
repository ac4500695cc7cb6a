/*
 * Static wrappers that forward notification calls to a static Java class through Unity's Android
 * bridge, disposing the class handle after each call.
 */
using UnityEngine;

class LocalNotification
{
    private static string fullClassName = "com.dbk.localnotification.MainActivity";
    public LocalNotification()
    {

    }

    public static void SendNotification(int id, string title, string message, long delayInSecond)
    {
        using AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
        if (javaClass != null)
        {
            // False marks a one-shot notification; SendRepeatingNotification passes true to the
            // same Java method.
            javaClass.CallStatic("setNotification", id, false, title, message, delayInSecond);
        }
    }

    public static void SendRepeatingNotification(int id, string title, string message, long delayInSecond)
    {
        using AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
        if (javaClass != null)
        {
            javaClass.CallStatic("setNotification", id, true, title, message, delayInSecond);
        }
    }

    public static void ClearNotification(int id)
    {
        using AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
        if (javaClass != null)
        {
            // Passes only the id, the same value the send methods pass when setting a
            // notification.
            javaClass.CallStatic("clearNotification", id);
        }
    }
}
