namespace Peldevio.ApplicationFramework.Interfaces.SystemRequirements
{
    /// <summary>
    /// The display power-saving timeouts the system requirements pages offer, each value a count of
    /// seconds (stored as PowerSavingDisplayTimeout); only the member the code names is declared.
    /// </summary>
    public enum DisplayTimeoutOption
    {
        Never = 0,
    }
}
