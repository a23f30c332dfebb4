/*
 * Adds open-dialog options for multiple selection and the read-only checkbox, which default to
 * false.
 */
namespace Peldevio.ApplicationFramework.Common.FrameworkDialogs
{
    public class OpenFileDialogSettings : FileDialogSettings
    {
        public bool Multiselect { get; set; }

        public bool ReadOnlyChecked { get; set; }

        public bool ShowReadOnly { get; set; }
    }
}
