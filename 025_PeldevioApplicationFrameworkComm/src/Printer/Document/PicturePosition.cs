namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// FitToParent is the only member, so it is also the default value.
    /// </summary>
    public enum PicturePosition
    {
        FitToParent
    }
}
