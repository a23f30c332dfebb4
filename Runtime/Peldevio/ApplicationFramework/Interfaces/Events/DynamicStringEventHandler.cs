namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// Handler type for events that carry a DynamicStringEventArgs.
    /// </summary>
    public delegate void DynamicStringEventHandler(object sender, DynamicStringEventArgs e);
}
