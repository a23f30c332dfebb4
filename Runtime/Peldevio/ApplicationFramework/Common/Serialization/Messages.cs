using Peldevio.ApplicationFramework.LanguageOperations;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    /// <summary>
    /// The texts of the object serializer's messages, looked up by resource name.
    /// </summary>
    internal static class Messages
    {
        public static string ObjectSerializer_CouldNotGetTypeFromString
        {
            get { return RuntimeLocalization.GetString(nameof(ObjectSerializer_CouldNotGetTypeFromString)); }
        }

        public static string ObjectSerializer_CouldNotCreateObjectOfType
        {
            get { return RuntimeLocalization.GetString(nameof(ObjectSerializer_CouldNotCreateObjectOfType)); }
        }

        public static string ObjectSerializer_ErrorOnConvertingString
        {
            get { return RuntimeLocalization.GetString(nameof(ObjectSerializer_ErrorOnConvertingString)); }
        }
    }
}
