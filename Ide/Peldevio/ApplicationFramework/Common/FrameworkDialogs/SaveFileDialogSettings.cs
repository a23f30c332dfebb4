/*
 * Adds save-dialog prompts: overwrite confirmation defaults on, create confirmation stays off,
 * atop base defaults.
 */
namespace Peldevio.ApplicationFramework.Common.FrameworkDialogs
{
    public class SaveFileDialogSettings : FileDialogSettings
    {
        public SaveFileDialogSettings()
        {
            OverwritePrompt = true;
        }

        public bool CreatePrompt { get; set; }

        public bool OverwritePrompt { get; set; }
    }
}
