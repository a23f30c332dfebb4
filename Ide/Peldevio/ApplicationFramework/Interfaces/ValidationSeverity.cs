namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// How serious the result of a validation is.
    /// </summary>
    public enum ValidationSeverity
    {
        Success,
        Okay = Success,
        Warning,
        Error
    }
}
