namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A cross reference to a screen by its ID (ScreenIDCrossReferenceItem implements it).
    /// </summary>
    public interface IScreenIDCrossReferenceItem : Core.Api.CrossReference.ICrossReferenceItem
    {
        ushort? ScreenID { get; }
        string ScreenName { get; }
    }
}
