namespace Peldevio.ApplicationFramework.Tools.Properties
{
    /// <summary>
    /// Help ids of the feature tools' property pages. No code shows their ids: each holds its own name.
    /// </summary>
    public static class HelpProperties
    {
        public const string EmailPropertyPage = nameof(EmailPropertyPage);
    }
}
