namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Host of a controller address; the index register converter passes Unknown.
    /// </summary>
    internal enum HostType
    {
        Unknown
    }
}
