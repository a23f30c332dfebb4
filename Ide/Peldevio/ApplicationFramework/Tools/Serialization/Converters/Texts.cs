using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The log texts the driver path converter writes; no part holds them, so they are looked up by
    /// name in the IDE's texts, as <see cref="TextsIde"/> looks up its own.
    /// </summary>
    internal static class Texts
    {
        public static string DriverOpcPathConversionSuccessful => TextsIde.ResourceManager.GetString(nameof(DriverOpcPathConversionSuccessful), TextsIde.Culture);

        public static string DriverOpcPathConversionFailed => TextsIde.ResourceManager.GetString(nameof(DriverOpcPathConversionFailed), TextsIde.Culture);

        public static string ConverterErrorGenericMessage31To32 => TextsIde.ResourceManager.GetString(nameof(ConverterErrorGenericMessage31To32), TextsIde.Culture);
    }
}
