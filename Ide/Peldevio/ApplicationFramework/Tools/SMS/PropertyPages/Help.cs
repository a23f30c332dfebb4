namespace Peldevio.ApplicationFramework.Tools.SMS.PropertyPages
{
    /// <summary>
    /// Help id of the SMS property page. No code shows it: it holds its own name.
    /// </summary>
    internal static class Help
    {
        public const string HelpTagSMS = nameof(HelpTagSMS);
    }
}
