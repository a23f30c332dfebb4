namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A cross reference to the objects of a screen (ScreenObjectsCrossReferenceItem implements it).
    /// </summary>
    public interface IScreenObjectsCrossReferenceItem : Core.Api.CrossReference.ICrossReferenceItem
    {
        int ObjectsCount { get; }
        string ScreenName { get; }
    }
}
