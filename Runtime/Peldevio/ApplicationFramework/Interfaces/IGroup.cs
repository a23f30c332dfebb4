namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A group of screen objects: its bounds, the bounds it was designed with and the group that
    /// contains it.
    /// </summary>
    public interface IGroup : ISubItemsBase
    {
        double Left { get; set; }

        double Top { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        RectangleD OriginalGroupBounds { get; }

        bool IsInitialized { get; }

        IGroup ParentGroup { get; }
    }
}
