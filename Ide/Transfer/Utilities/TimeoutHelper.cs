/*
 * Fixed response wait limits in milliseconds; each getter returns a constant, e.g. 2 minutes as
 * 120000.
 */
namespace Transfer.Utilities
{
    public class TimeoutHelper
    {
        public static int AwaitResponseTimeout5SecondsInMs => 5000;

        public static int AwaitResponseTimeout30SecondsInMs => 30000;

        public static int AwaitResponseTimeout2MinutesInMs => 120000;

        public static int AwaitResponseTimeout10MinutesInMs => 600000;
    }
}
