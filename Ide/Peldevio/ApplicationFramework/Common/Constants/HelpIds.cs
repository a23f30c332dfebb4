namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Help ids of the IDE's dialogs. No code shows their ids: each holds its own name.
    /// </summary>
    public static class HelpIds
    {
        public const string Login_Printer_Dialog = nameof(Login_Printer_Dialog);
    }
}
