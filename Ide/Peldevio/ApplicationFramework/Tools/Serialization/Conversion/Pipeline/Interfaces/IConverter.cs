namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces
{
    /// <summary>
    /// Any converter of the pipeline; the pipeline tells the kinds apart by their interfaces.
    /// </summary>
    internal interface IConverter
    {
    }
}
