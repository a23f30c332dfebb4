namespace Peldevio.ApplicationFramework.CustomerExtensions.ExtendedDemoTime.License
{
    /// <summary>
    /// Class containing constant values used in ExtendedDemoTime.
    /// </summary>
    public class ExtendedDemoTimeConsts
    {
        /// <summary>
        /// Indicates hours given in demo mode.
        /// </summary>
        public const int DemoTimeHours = 12;
    }
}
