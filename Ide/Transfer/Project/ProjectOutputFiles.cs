/*
 * Holds the result of ProjectFilesProvider.GenerateFilePaths: files to send or keep, CABs to
 * install or uninstall, and items to confirm.
 */
namespace Transfer.Project
{
    using System.Collections.Generic;

    public class ProjectOutputFiles
    {
        public ICollection<string> FilesToSend { get; set; }
        public ICollection<string> FilesToKeep { get; set; }
        public ICollection<string> CabsToInstall { get; set; }
        public ICollection<string> CabsToUninstall { get; set; }
        public List<ItemToConfirm> ItemsToConfirm { get; set; }
    }
}
