namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// What the Generate Report action does with the report: print it or save it as a file.
    /// Names on one line are the same action.
    /// </summary>
    public enum GenerateReportAction
    {
        Print = 0,

        SaveReport = 1,
        Save = SaveReport,
        Saving = SaveReport
    }
}
