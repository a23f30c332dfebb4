using Peldevio.ApplicationFramework.LanguageOperations;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    /// <summary>
    /// The texts of the task scheduler's messages, looked up by resource name.
    /// </summary>
    internal static class Texts
    {
        public static string ErrorConcurrencyLessThanOne
        {
            get { return RuntimeLocalization.GetString(nameof(ErrorConcurrencyLessThanOne)); }
        }

        public static string ErrorSchedulerCapacityLessThanOne
        {
            get { return RuntimeLocalization.GetString(nameof(ErrorSchedulerCapacityLessThanOne)); }
        }

        public static string ErrorNullTask
        {
            get { return RuntimeLocalization.GetString(nameof(ErrorNullTask)); }
        }
    }
}
