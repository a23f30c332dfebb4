/*
 * Holds the options shared by open and save dialogs and receives the selected file names back
 * after DialogService shows a dialog. The constructor gives every string a non-null default so it
 * can be copied straight into a dialog.
 */
namespace Peldevio.ApplicationFramework.Common.FrameworkDialogs
{
    public abstract class FileDialogSettings
    {
        protected FileDialogSettings()
        {
            AddExtension = true;
            CheckFileExists = true;
            CheckPathExists = true;
            DefaultExt = string.Empty;
            FileName = string.Empty;
            // Starts as a one-element array holding an empty string, not an empty array, until a
            // dialog result replaces it.
            FileNames = new[] { string.Empty };
            Filter = string.Empty;
            FilterIndex = 1;
            InitialDirectory = string.Empty;
            Title = string.Empty;
        }

        public bool AddExtension { get; set; }

        public bool CheckFileExists { get; set; }

        public bool CheckPathExists { get; set; }

        public string DefaultExt { get; set; }

        public string FileName { get; set; }

        public string[] FileNames { get; set; }

        public string Filter { get; set; }

        public int FilterIndex { get; set; }

        public string InitialDirectory { get; set; }

        public string Title { get; set; }
    }
}
