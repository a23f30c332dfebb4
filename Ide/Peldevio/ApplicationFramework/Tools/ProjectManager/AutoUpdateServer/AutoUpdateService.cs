/*
 * Asks the user for a server address in a modal dialog, then posts a file to that address as
 * multipart form data while a progress task is shown. The dialog's download command can run only
 * when the typed address is a well-formed absolute URI, and running it closes the dialog with a
 * true result. The upload blocks the calling thread until the server responds.
 */
using System;
using System.IO;
using System.Net.Http;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.AutoUpdateServer
{
    internal sealed class AutoUpdateService : IAutoUpdateService
    {
        /// <summary>
        /// Resolved only when an upload actually starts, not when the service is built.
        /// </summary>
        private readonly ILazy<IInformationProgressService> _informationProgressService;

        /// <summary>
        /// Takes the progress service from the shared service container; the other constructor lets
        /// a caller supply it.
        /// </summary>
        public AutoUpdateService() : this(ServiceContainerCF.GetServiceLazy<IInformationProgressService>())
        {
        }

        public AutoUpdateService(ILazy<IInformationProgressService> informationProgressService)
        {
            _informationProgressService = informationProgressService;
        }


        public void UploadRuntimes(string filePath)
        {
            var downloadServerDialog = new DownloadServerDialog();
            var downloadViewModel = new DownloadServerDialogViewModel();
            downloadViewModel.DownloadCommand = new DelegateCommand(
                () => downloadServerDialog.DialogResult = true,
                () => Uri.IsWellFormedUriString(downloadViewModel.ServerAddress, UriKind.Absolute));
            downloadServerDialog.DataContext = downloadViewModel;

            var result = downloadServerDialog.ShowDialog();
            // Only an explicit false result stops here; any other result goes on to read the
            // address from the view model.
            if(result == false)
            {
                return;
            }

            var targetAddress = downloadViewModel.ServerAddress;
            // The progress task is opened before the file, so it covers opening, sending and
            // waiting for the response.
            using (
                _informationProgressService.Value.BeginTask(ProjectFactoryResources.UploadingFileMessage, true, null, true))
            //NOSONAR
            {
                using (var streamContent = new StreamContent(File.OpenRead(filePath)))
                //NOSONAR
                {
                    using (var client = new HttpClient())
                    //NOSONAR
                    {
                        using (var content = new MultipartFormDataContent())
                        //NOSONAR
                        {
                            // The file goes under the resource-defined parameter name, with only
                            // its file name and no directory as the upload name.
                            content.Add(streamContent, ProjectFactoryResources.FileParameterName,
                                Path.GetFileName(filePath));
                            // Result blocks until the response arrives.
                            var response = client.PostAsync(new Uri(targetAddress), content).Result;
                            var success = response.IsSuccessStatusCode; //NOSONAR
                        }
                    }
                }
            }
        }
    }
}
