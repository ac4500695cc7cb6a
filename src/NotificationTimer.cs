/// <summary>
/// A reminder's delay; the value is in seconds.
/// </summary>
public enum NotificationTimer
{
    zero = 0,
    oneDay = 86400
}
