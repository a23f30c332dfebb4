using System.IO;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Transfer;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.TransferClient;

namespace Peldevio.ApplicationFramework.Tools.Transfer
{
	/// <summary>
	/// Provides methods for copying TransferClientCli files.
	/// </summary>
	public class TransferClientCliCopier : TransferCopierBase, ITransferClientCliCopier, ITransferClientCopier
	{
        private readonly DirectoryHelper m_DirectoryHelper = new DirectoryHelper();
        private readonly FileHelper m_FileHelper=new FileHelper();
        /// <summary>
		/// Initializes a new instance of the <see cref="TransferClientCliCopier"/> class.
		/// </summary>
		public TransferClientCliCopier()
			: this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="TransferClientCliCopier"/> class.
		/// </summary>
		/// <param name="projectManager">The project manager.</param>
		public TransferClientCliCopier(ILazy<IProjectManager> projectManager)
		{
			global::Core.Utilities.Assertion.Assert.IsNotNull(projectManager, "projectManager");
			m_ProjectManager = projectManager;
		}

		/// <summary>
		/// Copies TransferClientCli files to the target path the transfertool folder.
		/// </summary>
		/// <param name="targetPath">The target path.</param>
		/// <param name="sourcePath">The source path.</param>
		public void Copy(string targetPath, string sourcePath = null)
		{
			// Files go into the transfer subfolder of the target, not into the target itself.
			string transferClientCliTargetpath = Path.Combine(targetPath, TransferFolder);
			// Without a source, files come from the running application's startup folder.
			if (sourcePath == null)
			{
				sourcePath = Common.Utilities.PeldevioApplication.StartupPath;
			}
			Logger.InfoFormat("Copier: {0}", transferClientCliTargetpath);
			Logger.InfoFormat("Copier step: {0}", "TransferClientCli files");
			// The folder is created before copying so the copy has a destination.
			m_DirectoryHelper.CreateDirectory(transferClientCliTargetpath);
            CopyTransferClientCliExecutables(transferClientCliTargetpath, sourcePath);
			//Generate transferargs file
			CreateTransferArgsFile(transferClientCliTargetpath, false, false);
		}

        private void CopyTransferClientCliExecutables(string targetPath, string sourcePath)
        {
            string transferClientCliFolder = "TransferClientCli";
            // Copies the TransferClientCli folder found under the source path into the target.
            m_FileHelper.CopyDirectory(Path.Combine(sourcePath, transferClientCliFolder), targetPath, true);
        }

        #region Private fields

        /// <summary>
        /// Logs under the TransferClientCopier type, so these messages appear under that logger
        /// name, not this class's.
        /// </summary>
        private static readonly ILog Logger =
			LogManager.GetLogger(typeof(TransferClientCopier));

		#endregion private fields

	}
}
