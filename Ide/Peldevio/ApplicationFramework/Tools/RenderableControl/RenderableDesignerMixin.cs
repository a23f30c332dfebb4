namespace Peldevio.ApplicationFramework.Tools.RenderableControl
{
    /// <summary>
    /// What the renderable designers share: the extension of the archive that holds the renderable
    /// images of an application. No code shows its value, so it stands as the member's own name.
    /// </summary>
    public static class RenderableDesignerMixin
    {
        public const string ExtendedFileExtension = "ExtendedFileExtension";
    }
}
