/// <summary>
/// Response wait timeouts in milliseconds; -1 is the disabled value.
/// </summary>
internal class TimeoutConstants
{
    public static int AwaitResponseTimeout15SecondsInMs => 15000;
    public static int DisabledAwaitResponseTimeout => -1;
}
