/*
 * Writes one text report per controller, listing the names of unconnected data items that OPC data
 * sources report. Run prepares and clears the report folder, then waits for
 * ControllersInitialized. That handler subscribes to each controller's InitializingDataSource,
 * which in turn subscribes to the OPC data source's UnconnectedDataItemsChanged. Each of these
 * handlers removes itself, so each runs only once. Every change event replaces that controller's
 * previous report file, and Stop detaches the change handlers.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ElleTec.OpcClient
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.CustomerExtensions.ElleTec.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Core.Api.Service;
    using log4net;

    [Core.Api.Tools.DependentUponAttribute(new Type[] { typeof(ApplicationFramework.Tools.OpcClient.OpcClientToolCF) })]
    public class ExtendedReportUnconnectedDataItemsServiceCF : IExtendedReportUnconnectedDataItemsService
    {
        private static readonly ILog Log =
            LogManager.GetLogger(
                typeof (ExtendedReportUnconnectedDataItemsServiceCF));

        private IOpcClientServiceCF _service;

        // Resolved from ServiceContainerCF on first access and cached; while the lookup returns
        // null it is retried on every access.
        private IOpcClientServiceCF Service
        {
            get
            {
                if (this._service == null)
                {
                    this._service = ServiceContainerCF.GetService<IOpcClientServiceCF>();
                }

                return this._service;
            }
        }

        // Unsubscribes before hooking the controllers, so a repeated ControllersInitialized event
        // cannot add duplicate InitializingDataSource handlers.
        private void OnControllersInitialized(object sender, EventArgs eventArgs)
        {
            this.Service.ControllersInitialized -= this.OnControllersInitialized;
            this.RegisterUnconnectedDataItemsChanged();
        }

        private void RegisterUnconnectedDataItemsChanged()
        {
            foreach (IDataSourceContainer dataSourceContainer in this.Service.Controllers)
            {
                dataSourceContainer.InitializingDataSource += this.OnContainerInitializingDataSource;
            }
        }

        // Acts only on a container's first InitializingDataSource event; senders that are not
        // IDataSourceContainer are ignored.
        private void OnContainerInitializingDataSource(object sender, EventArgs eventArgs)
        {
            var container = sender as IDataSourceContainer;

            if (container == null)
            {
                return;
            }

            container.InitializingDataSource -= this.OnContainerInitializingDataSource;

            this.Register(container);
        }

        // Containers whose DataSource is not IDataSourceOpc are skipped, so only OPC data sources
        // feed the report.
        private void Register(IDataSourceContainer container)
        {
            var opcDataSource = container.DataSource as IDataSourceOpc;

            if (opcDataSource == null)
            {
                return;
            }

            opcDataSource.UnconnectedDataItemsChanged += this.OnUnconnectedDataItemsChanged;
        }

        private void Unregister(IDataSourceContainer container)
        {
            var opcDataSource = container.DataSource as IDataSourceOpc;

            if (opcDataSource == null)
            {
                return;
            }

            opcDataSource.UnconnectedDataItemsChanged -= this.OnUnconnectedDataItemsChanged;
        }

        // If a controller with the event's name is inactive, no report is written; if no
        // controller matches, the file is still written. Write errors are logged by message only
        // and are not passed back to the raising data source.
        private void OnUnconnectedDataItemsChanged(object sender, UnconnectedDataItemsChangedEventArgs eventArgs)
        {
            foreach (IDataSourceContainer dataSourceContainer in this.Service.Controllers)
            {
                if (!dataSourceContainer.Name.Equals(eventArgs.ControllerName))
                {
                    continue;
                }

                if (!dataSourceContainer.IsActive)
                {
                    return;
                }
            }

            try
            {
                this.WriteFile(eventArgs.ControllerName, eventArgs.UnconnectedDataItemNames);
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
        }

        // Folder under the application startup path, with its name produced by
        // StringDecoder.Decode.
        private string ReportFolderPath
        {
            get
            {
                return Path.Combine(PeldevioApplication.StartupPath, StringDecoder.Decode("\u003b6j0\u003ewtk\u003b\u003c\u003fiq9\u003c5", 48617));
            }
        }

        private void EnsureFolderExists()
        {
            if (!Directory.Exists(this.ReportFolderPath))
            {
                Directory.CreateDirectory(this.ReportFolderPath);
            }
        }

        // Deletes every file in the report folder, so reports from earlier sessions are gone once
        // Run starts.
        private void Cleanup()
        {
            FileInfo[] files = new DirectoryInfo(this.ReportFolderPath).GetFiles();

            for (int i = 0; i < files.Length; i++)
            {
                files[i].Delete();
            }
        }

        // Deletes a file only if its name starts with the controller name and matches the length
        // of a freshly built name. For controllers Line1 and Line10, the Line10 report is one
        // character longer, so it survives, provided the date part always formats to the same
        // length.
        private void Cleanup(string name)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(this.ReportFolderPath);
            int length = this.GetFileName(name).Length;
            FileInfo[] files = directoryInfo.GetFiles();

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fileInfo = files[i];

                if (!fileInfo.Name.StartsWith(name))
                {
                    continue;
                }

                if (fileInfo.Name.Length == length)
                {
                    fileInfo.Delete();
                }
            }
        }

        // Combines a decoded format string, the controller name and the current time in a decoded
        // pattern.
        private string GetFileName(string folderName)
        {
            return string.Format(StringDecoder.Decode("w#bye7ewxg\u003c][\u003c\u003c$=xmyb7na31$95w:7pay%5n<b7;34wkfj", 68175), folderName, DateTime.Now.ToString(StringDecoder.Decode("|~cj", 46011)));
        }

        // Cleanup runs before the empty check, so an empty list removes the old report and leaves
        // no file.
        private void WriteFile(string name, IList<string> list)
        {
            this.Cleanup(name);

            if (list.Count == 0)
            {
                return;
            }

            using (StreamWriter streamWriter = File.CreateText(Path.Combine(this.ReportFolderPath, this.GetFileName(name))))
            {
                foreach (string item in list)
                {
                    streamWriter.WriteLine(item);
                }
            }
        }

        // Folder errors are only logged and the subscription still happens, so later writes may
        // fail and be logged.
        void IExtendedReportUnconnectedDataItemsService.Run()
        {
            try
            {
                this.EnsureFolderExists();
                this.Cleanup();
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }

            this.Service.ControllersInitialized += this.OnControllersInitialized;
        }

        void IExtendedReportUnconnectedDataItemsService.Stop()
        {
            foreach (IDataSourceContainer dataSourceContainer in this.Service.Controllers)
            {
                this.Unregister(dataSourceContainer);
            }
        }
    }
}
