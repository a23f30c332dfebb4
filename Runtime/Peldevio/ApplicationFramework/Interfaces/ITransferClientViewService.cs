/*
 * Four views to show; only ShowUploadFromTarget returns a bool result.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITransferClientViewService
    {
         void ShowDowloadToTarget();
         
         void ShowDatabaseBackup();

         bool ShowUploadFromTarget();

         void ShowFetchFiles();
    }
}
