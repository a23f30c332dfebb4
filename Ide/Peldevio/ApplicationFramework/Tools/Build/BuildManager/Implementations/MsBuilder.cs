/*
 * Compiles a generated project through an IBuildProcess and records where the built module is
 * expected; solution builds are not supported. One constructor creates a new BuildProcess and
 * takes the encryption service lazily from the service container, the other accepts both.
 */
using System;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Core.Api.Service;
using System.IO;
using Core.Api.Utilities;
using System.Threading;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    internal class MsBuilder : BaseBuilder
    {
        private readonly string _logFileName;
        private readonly IBuildProcess _buildProcess;

        public MsBuilder(string logFileName, CancellationToken ct) : this(logFileName, ct, GetBuildProcess(), ServiceContainerCF.GetServiceLazy<IBuildEncryptionService>())
        {
        }

        public MsBuilder(string logFileName, CancellationToken ct, IBuildProcess buildProcess, ILazy<IBuildEncryptionService> encryptionServiceLazy) : base(encryptionServiceLazy)
        {
            _logFileName = logFileName;
            _ct = ct;
            _buildProcess = buildProcess;
        }

        protected override async Task<ICompilerResultsContainer> CompileGeneratedProject(string gpPath)
        {
            var compileProjectResults = await _buildProcess.CompileProject(gpPath, _ct);
            // Set once the compile returns, whatever its results; if CompileProject throws, the
            // previous value stays.
            _moduleFilename = RemoveBinFromPath(gpPath);

            return compileProjectResults;
        }

        protected override Task<ICompilerResultsContainer> CompileGeneratedSolution(string gpPath, string configuration)
        {
            throw new NotSupportedException();
        }

        private string RemoveBinFromPath(string path)
        {
            // The module name comes from the log file name, not the project: "C:\Gen\p.csproj"
            // with log name "Mod" gives "C:\Gen", then Application.OutputDirectory, then "Mod"
            // plus Vs.ModuleExtension.
            return Path.Combine(Path.GetDirectoryName(path), Application.OutputDirectory, _logFileName + Vs.ModuleExtension);
        }

        private static IBuildProcess GetBuildProcess()
        {
            return new BuildProcess();
        }
    }
}
