/*
 * Carries the folder path chosen in the dialog back to the caller.
 */
namespace ValleNia.Services
{
    public class FolderBrowserHelper
    {
        public string SelectedPath { get; set; }
    }
}
