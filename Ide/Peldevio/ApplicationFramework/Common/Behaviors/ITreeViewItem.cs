namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    /// <summary>
    /// An item of a tree view whose selection the view model holds.
    /// </summary>
    public interface ITreeViewItem
    {
        bool IsSelected { get; set; }
    }
}
