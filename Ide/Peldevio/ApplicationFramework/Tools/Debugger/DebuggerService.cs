/*
 * Launches an external debugger on the current target's C# project file. ShowDebugger reads
 * DebuggerOptions from the IDE options service and checks that the debugger executable exists. It
 * then locates the project file, fills the path into the argument template, decrypts the build
 * files and starts the debugger process. If no debugger is found, a warning listing install links
 * is shown; if decryption or launch throws, a generic failure message is shown. Dependencies are
 * resolved lazily, from the service container or through the injecting constructor.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Assertion = Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Debugger
{
    public class DebuggerService : IDebuggerService
    {
        private IMessageBoxServiceIde _messageBoxServiceIde;
        private IIDEOptionsService _ideOptionsService;
        /// <summary>
        /// Null until ShowDebugger runs, and fetched again on every call; GetCSProjFile,
        /// GetArguments and IsValidDebugger all read it, so they rely on ShowDebugger having set it
        /// first.
        /// </summary>
        private DebuggerOptions _debuggerOptions;
        private readonly ILazy<IEncryptionStrategyFactory> _encryptionStrategyFactoryIde;
        private readonly ILazy<ITargetService> _targetService;
        private readonly ILazy<IProjectManager> _projectManager;
        private readonly ILazy<ISystemGenerationService> _systemGenerationService;

        /// <summary>
        /// Takes lazy handles from the service container, so none of these services is resolved
        /// until its Value is first read.
        /// </summary>
        public DebuggerService()
            : this(
                ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(),
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                ServiceContainerCF.GetServiceLazy<ISystemGenerationService>())
        {
        }

        public DebuggerService(ILazy<IEncryptionStrategyFactory> encryptionStrategyFactoryIde,
            ILazy<ITargetService> targetService,
            ILazy<IProjectManager> projectManager,
            ILazy<ISystemGenerationService> systemGenerationService)
        {
            // Only the lazy wrappers are checked here; whether each wrapped service exists is
            // found out when Value is read.
            Assertion.Assert.IsNotNull(encryptionStrategyFactoryIde);
            Assertion.Assert.IsNotNull(projectManager);
            Assertion.Assert.IsNotNull(systemGenerationService);
            Assertion.Assert.IsNotNull(targetService);

            _encryptionStrategyFactoryIde = encryptionStrategyFactoryIde;
            _projectManager = projectManager;
            _systemGenerationService = systemGenerationService;
            _targetService = targetService;
        }

        private delegate void ShowMsgBoxWithContentDelegate();

        private IMessageBoxServiceIde MessageBoxServiceIde
        {
            get
            {
                // The result is cached only once it is non-null, so a missing service is looked up
                // again on the next access.
                if (_messageBoxServiceIde == null)
                {
                    _messageBoxServiceIde = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                }
                return _messageBoxServiceIde;
            }
        }

        public IIDEOptionsService IDEOptionsService
        {
            get
            {
                if (_ideOptionsService == null)
                {
                    _ideOptionsService = ServiceContainerCF.GetServiceSafe<IIDEOptionsService>();
                }
                return _ideOptionsService;
            }
        }

        protected virtual void ShowDebugger()
        {
            // Without the options service there are no debugger settings, so the call ends
            // silently with no message.
            if (IDEOptionsService == null)
            {
                return;
            }

            _debuggerOptions = IDEOptionsService.GetOption<DebuggerOptions>();

            // This check runs before the project lookup, so a missing debugger is reported even
            // when the project file is missing as well.
            if (!IsValidDebugger())
            {
                DisplayDebuggerNotFoundMessage();
                return;
            }

            string projectFile;

            // A missing project file ends the call without any message, unlike a missing debugger.
            if (!GetCSProjFile(out projectFile))
            {
                return;
            }

            string arguments = GetArguments(projectFile);

            try
            {
                var targetService = _targetService.Value;

                // Decryption runs inside the try block before the process starts, so if it throws,
                // the debugger is never launched and the failure message is shown instead.
                _encryptionStrategyFactoryIde.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true)
                    .DecryptFilesForBuild(targetService.CurrentTargetInfo.ProjectPath,
                        targetService.CurrentTargetInfo.BuildFilesPath);

                Process.Start(_debuggerOptions.Debugger, arguments);
            }
            catch (Exception)
            {
                MessageBoxServiceIde.Show(TextsIde.DebuggingFailedMessage, TextsIde.DebuggingFailedCaption);
            }
        }

        /// <summary>
        /// Only RunGeneratedProject picks the generated folder, naming the file after the project,
        /// for example "Plant" gives GeneratedPath\Plant.csproj. Every other running method falls
        /// through to the target's ProjectFileName under TempPath. The path is returned even when
        /// the result is false.
        /// </summary>
        protected bool GetCSProjFile(out string fileName)
        {
            string csprojFile = null;
            fileName = null;

            switch (_debuggerOptions.RunningMethod)
            {
                case RunMethodPerspective.RunGeneratedProject:
                    csprojFile = string.Concat(_projectManager.Value.Project.Name, ".csproj");
                    fileName = System.IO.Path.Combine(_targetService.Value.CurrentTargetInfo.GeneratedPath, csprojFile);
                    break;
            }

            if (fileName == null)
            {
                csprojFile = _targetService.Value.CurrentTarget.ProjectFileName;
                fileName = System.IO.Path.Combine(_targetService.Value.CurrentTargetInfo.TempPath, csprojFile);
            }

            return System.IO.File.Exists(fileName);
        }

        private string GetArguments(string projectFile)
        {
            // When the ExpressionFilePath token is present, the unquoted token inside it is
            // replaced by the bare path. When only the unquoted token appears, the path is wrapped
            // in double quotes. With neither token, an empty string is returned and the debugger
            // starts without arguments.
            if (_debuggerOptions.Arguments.Contains(IdeStrings.ExpressionFilePath))
            {
                return _debuggerOptions.Arguments.Replace(IdeStrings.ExpressionFilePathWithoutQuotes, projectFile).Trim();
            }

            if (_debuggerOptions.Arguments.Contains(IdeStrings.ExpressionFilePathWithoutQuotes))
            {
                return _debuggerOptions.Arguments.Replace(IdeStrings.ExpressionFilePathWithoutQuotes, $"\"{projectFile}\"").Trim();
            }

            return string.Empty;
        }

        private bool IsValidDebugger()
        {
            // Because of short-circuiting, SetDefaultDebugger is called only when Debugger is
            // empty. The existence check then reads Debugger again, so the result depends on what
            // Debugger holds after that call.
            if (!string.IsNullOrEmpty(_debuggerOptions.Debugger) ||
                !string.IsNullOrEmpty(_debuggerOptions.SetDefaultDebugger()))
            {
                return System.IO.File.Exists(_debuggerOptions.Debugger);
            }

            return false;
        }

        private void ShowDebuggerNotFoundMsg()
        {
            MessageBoxServiceIde.ShowContent(GetTextBlock(), TextsIde.DebuggerNotFoundCaption,
                PeldevioMessageBoxButtons.OKOnly, PeldevioMessageBoxIcon.Warning);
        }

        private void DisplayDebuggerNotFoundMessage()
        {
            // The delegate runs through PeldevioApplication.InvokeSynchronized, so the WPF
            // TextBlock and message box are created where that call runs it rather than on the
            // caller's thread.
            PeldevioApplication.InvokeSynchronized(new ShowMsgBoxWithContentDelegate(ShowDebuggerNotFoundMsg));
        }

        private TextBlock GetTextBlock()
        {
            var aux = DebuggerLinkProvider.DebuggerLinks;
            // With no links, the text without a link is used and the loop below adds nothing.
            string needToInstall = aux.Any() ? TextsIde.DebuggerNotFoundMessage : TextsIde.DebuggerNotFoundMessageWithoutLink;
            var textBlock = MessageBoxServiceIde.GetDefaultFormattedText(needToInstall);

            foreach (var link in aux)
            {
                textBlock.Inlines.Add("\n");
                textBlock.Inlines.Add(link.HyperLink);
            }

            return textBlock;
        }

        /// <summary>
        /// Interface calls go to the protected virtual method, so a subclass override also changes
        /// what IDebuggerService callers get.
        /// </summary>
        void IDebuggerService.ShowDebugger()
        {
            ShowDebugger();
        }
    }
}
