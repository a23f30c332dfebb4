namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Rebuilds an object from its serialized XML form, read from a file or a string.
    /// </summary>
    public interface IObjectDeserializer
    {
        object DeseralizeFile(string filePath);

        object DeseralizeString(string str);
    }
}
