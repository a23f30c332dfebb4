/*
 * Holds the paths a dotnet runner step works with, starting from a project file path. The base
 * stores the csproj path; the build variant derives a restore marker path beside it, and the
 * publish variant keeps a caller-given target path. Each value is set once in a constructor
 * through a private setter.
 */
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Build.DotNetRunner
{
    public abstract class DotNetRunnerPathsBase
    {
        private string csprojFilePath;

        protected DotNetRunnerPathsBase(string csprojFilePath)
        {
            this.CsprojFilePath = csprojFilePath;
        }

        public string CsprojFilePath
        {
            get
            {
                return this.csprojFilePath;
            }

            private set
            {
                this.csprojFilePath = value;
            }
        }
    }

    public sealed class DotNetRunnerBuildPaths : DotNetRunnerPathsBase
    {
        private string restoreDoneFilePath;

        public DotNetRunnerBuildPaths(string csprojFilePath)
            : base(csprojFilePath)
        {
            // The marker sits in the obj folder next to the project, e.g. "C:\src\App\App.csproj"
            // gives "C:\src\App\obj\project.assets.json"; a bare file name gives the relative
            // "obj\project.assets.json".
            this.RestoreDoneFilePath = Path.Combine(Path.GetDirectoryName(csprojFilePath), "obj", "project.assets.json");
        }

        public string RestoreDoneFilePath
        {
            get
            {
                return this.restoreDoneFilePath;
            }

            private set
            {
                this.restoreDoneFilePath = value;
            }
        }
    }

    public sealed class DotNetRunnerPublishPaths : DotNetRunnerPathsBase
    {
        private string targetPath;

        public DotNetRunnerPublishPaths(string csprojFilePath, string targetPath)
            : base(csprojFilePath)
        {
            // Stored as given, with no check or normalisation.
            this.TargetPath = targetPath;
        }

        public string TargetPath
        {
            get
            {
                return this.targetPath;
            }

            private set
            {
                this.targetPath = value;
            }
        }
    }
}
