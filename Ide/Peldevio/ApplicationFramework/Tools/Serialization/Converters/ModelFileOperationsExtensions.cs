namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Joins a project folder and a file name in it.
    /// </summary>
    internal static class ModelFileOperationsExtensions
    {
        public const string PathFormat = "{0}\\{1}";
    }
}
