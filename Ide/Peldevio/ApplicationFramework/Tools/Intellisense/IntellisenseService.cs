/*
 * Keeps a generated lock file in a project directory in step with a template and runs a package
 * restore only when that file is stale. EnsureIntellisence asks IsIntellisenseUpToDate, which
 * builds the expected content from the template and compares it with the files on disk. When the
 * check fails, the lock file is rewritten and the binding-redirect file is deleted before the
 * restore is awaited. The runner service is held lazily, so its Value is read only on the stale
 * path.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Common.Utilities;
using Assertion = Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.Intellisense
{
    internal sealed class IntellisenseService : IIntellisenseService
    {
        /// <summary>
        /// Created in the constructor rather than injected, so every disk access here goes through
        /// these concrete wrappers.
        /// </summary>
        private readonly IFileWrapper _fileWrapper;
        private readonly IDirectoryWrapper _directoryWrapper;
        private readonly Core.Api.Utilities.ILazy<Build.DotNetRunner.IDotNetRunnerService> _dotNetRunnerService;

        public IntellisenseService(Core.Api.Utilities.ILazy<Build.DotNetRunner.IDotNetRunnerService> dotNetRunnerService)
        {
            Assertion.Assert.IsNotNull(dotNetRunnerService);

            _dotNetRunnerService = dotNetRunnerService;
            _fileWrapper = new FileWrapper();
            _directoryWrapper = new DirectoryWrapper();
        }

        /// <summary>
        /// The cancellation token reaches only the restore call; the template read and lock-file
        /// write run without it.
        /// </summary>
        public async Task EnsureIntellisence(System.Threading.CancellationToken cancellationToken, string templatePath, string projectDirectory)
        {
            if (IsIntellisenseUpToDate(templatePath, projectDirectory))
            {
                return;
            }

            await _dotNetRunnerService.Value.RestoreAndCreatePackagesLockFileAsync(projectDirectory, cancellationToken);
        }

        /// <summary>
        /// This check is not a pure query: when stale, it writes the new lock file before returning
        /// false, so the restore in EnsureIntellisence runs against the updated file.
        /// </summary>
        private bool IsIntellisenseUpToDate(string templatePath, string projectDirectory)
        {
            var content = CreateLockFileContent(templatePath);
            var bindingRedirectPath = Path.Combine( projectDirectory, "Properties/CustomBindingRedirect.cs");
            var lockFilePath = Path.Combine( projectDirectory, ".LockFile.cs");
            var isUpToDate = IsLockFileUpToDate(projectDirectory, lockFilePath, content, bindingRedirectPath);
            if (!isUpToDate)
            {
                WriteLockFile(projectDirectory, content, bindingRedirectPath, lockFilePath);
            }

            return isUpToDate;
        }

        /// <summary>
        /// Deleting the binding-redirect file makes the next check report stale until that file
        /// exists again, since IsLockFileUpToDate requires it.
        /// </summary>
        private void WriteLockFile(string directory, string content, string bindingRedirectPath, string lockFilePath)
        {
            _directoryWrapper.CreateDirectory(directory);
            _fileWrapper.WriteAllText(lockFilePath, content);
            if (!_fileWrapper.Exists(bindingRedirectPath))
            {
                return;
            }

            _fileWrapper.Delete( bindingRedirectPath);
        }

        private bool IsLockFileUpToDate(string directory, string lockFilePath, string content, string bindingRedirectPath)
        {
            // All four conditions must hold; the && order skips ReadAllText when the directory or
            // lock file is missing.
            return _directoryWrapper.Exists(directory) && _fileWrapper.Exists( bindingRedirectPath) && _fileWrapper.Exists(lockFilePath) && _fileWrapper.ReadAllText(lockFilePath).Equals(content);
        }

        private string CreateLockFileContent(string templatePath)
        {
            var templateText = _fileWrapper.ReadAllText(templatePath);
            const string bindingRedirectPlaceholder = "namespace $rootnamespace$ { internal sealed class BindingRedirectHelpers { static readonly string buildRCNamespace = \"BuildRCApplicationFramework\"; $ext_afterimplementation_objects$ } }";
            // The template must contain this exact placeholder text, or the assertion fails before
            // any file is touched.
            Assertion.Assert.IsTrue(templateText.Contains(bindingRedirectPlaceholder));

            return templateText.Replace("$rootnamespace$", "RUNTIMENS").Replace(bindingRedirectPlaceholder, "BINDINGREDIRECT").Replace("CORAPPFRMWRK", "CORAPPFRMWRK");
        }
    }
}
