namespace Peldevio.ApplicationFramework.Tools.Ribbon.Strategies
{
    /// <summary>
    /// Delegate for assigning ribbon tab visibility.
    /// </summary>
    /// <param name="tabName">Name of ribbon tab to be shown.</param>
    public delegate void SetVisibleRibbonTabDelegate(string tabName);
}
