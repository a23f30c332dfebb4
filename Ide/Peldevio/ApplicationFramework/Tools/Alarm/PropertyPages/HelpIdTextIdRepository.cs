namespace Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages
{
    /// <summary>
    /// Help ids of the alarm server's property pages. No code shows their ids: each holds its own name.
    /// </summary>
    internal static class HelpIdTextIdRepository
    {
        public const string AlarmServerDistributionPropertyPage = nameof(AlarmServerDistributionPropertyPage);
    }
}
