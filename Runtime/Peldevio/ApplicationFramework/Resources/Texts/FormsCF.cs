namespace Peldevio.ApplicationFramework.Resources.Texts
{
    /// <summary>
    /// Names of the panel's system settings pages the runtime opens.
    /// </summary>
    public static class FormsCF
    {
        /// <summary>
        /// The date and time page.
        /// </summary>
        public const string DateTimeOptionsForm_Title_Text = "Date/Time";
    }
}
