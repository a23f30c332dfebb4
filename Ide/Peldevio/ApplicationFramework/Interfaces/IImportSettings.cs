/*
 * Import options: the default merge action, a connected file path, automatic rules, deletion of
 * unused items, a verification dialog, address comparison, a device property, and conversion of
 * any object to a string.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IImportSettings
    {
        MergeAction DefaultMergeAction { get; set; }

        string ConnectedImportFilePath { get; set; }

        string AutomaticImportRules { get; set; }

        bool DeleteUnused { get; set; }

        bool UseVerificationDialog { get; set; }

        bool CompareAddresses { get; set; }

        string ImportDeviceProperty { get; set; }

        string ConvertToString(object objectToConvert);
    }
}
