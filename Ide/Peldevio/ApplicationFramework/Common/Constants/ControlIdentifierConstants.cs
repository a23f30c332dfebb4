// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// A class representing the factory dialog constants used for UI identification
    /// </summary>
    public class ControlIdentifierConstants
    {
        /// <summary>
        /// The values are distinct GUID-formatted strings held as plain text rather than Guid
        /// objects, so any match against them is an ordinal string comparison that depends on exact
        /// case, hyphens and braces; changing one breaks every comparison with the old text.
        /// </summary>
        public const string AlarmItemsDesignerViewControl = "d1428938-8d5f-4f34-a919-e6af49f789c8";
        public const string DataLoggerDesignerViewControl = "30c12f0c-63c3-449a-ad14-7eb9c40db178";
        public const string LanguagesDesignerViewControl = "a59aab05-4ab0-4ad8-ab36-0ea2165af6ce";
        public const string TranslationDesignerViewControl = "4d4ffb81-b158-462f-a583-067ccc99148a";
        public const string TextIdDesignerViewControl = "a54bd1d5-bb15-4dcf-abc9-c676e4cd979c";
        public const string SecurityUsersDesignerViewControl = "09059cf5-0910-454d-be61-db7d700c8fe6";
        public const string ControllerDesignerViewControl = "732e0754-c289-4bd2-96d5-02925371af21";
    }
}
