using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Storage.Common;

/// <summary>
/// Helper functions for the conversion process.
/// </summary>
internal sealed class ConversionMarker
{
    /// <summary>
    /// The file name of the flag file for an actively running conversion.
    /// </summary>
    private const string conversionFlagFileName = "conversioninprogress";

    /// <summary>
    /// Creates the conversion in progress flag file.
    /// </summary>
    internal static void CreateMarker(IStorage storage)
    {
        System.IO.File.Create(GetConversionFlagFileName(storage)).Close();
    }

    /// <summary>
    /// Deletes the conversion in progress flag file.
    /// </summary>
    internal static void DeleteMarker(IStorage storage)
    {
        System.IO.File.Delete(GetConversionFlagFileName(storage));
    }

    internal static bool MarkerExists(IStorage storage)
    {
        return System.IO.File.Exists(GetConversionFlagFileName(storage));
    }

    private static string GetConversionFlagFileName(IStorage storage)
    {
        return System.IO.Path.Combine(PeldevioApplication.StartupPath, System.IO.Path.ChangeExtension(storage.Name, conversionFlagFileName));
    }
}
