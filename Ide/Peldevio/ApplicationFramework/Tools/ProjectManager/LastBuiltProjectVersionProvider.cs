/*
 * Finds the version a project was last built with by looking next to the project file. A text file
 * named LastBuiltProjectVersion.txt is tried first. Only if that file is absent or unparsable, and
 * only for generation 2 projects, the product version of the built package under Binaries is read.
 * Both helpers set the out value to null when they fail.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using System.Diagnostics;
    using System.IO;

    internal class LastBuiltProjectVersionProvider : ILastBuiltProjectVersionProvider
    {
        public bool GetLastBuildVersion(ProjectDocument projectDocument, out Version version)
        {
            // Order matters here. When the file lookup fails, its null output stands unless the
            // package lookup overwrites it, so a project of any other generation returns false
            // with a null version.
            return TryGetLastBuildVersionFromFile(projectDocument, out version) ||
                (projectDocument.ProjectGeneration == 2 && TryGetLastBuildVersionFromPackage(projectDocument, out version));
        }

        private static bool TryGetLastBuildVersionFromFile(ProjectDocument projectDocument, out Version version)
        {
            string projectVersionFile = Path.Combine(Path.GetDirectoryName(projectDocument.FilePath), "LastBuiltProjectVersion.txt");
            if (File.Exists(projectVersionFile) && Version.TryParse(File.ReadAllText(projectVersionFile), out version))
            {
                return true;
            }

            version = null;
            return false;
        }

        private static bool TryGetLastBuildVersionFromPackage(ProjectDocument projectDocument, out Version version)
        {
            string projectName = Path.GetFileNameWithoutExtension(projectDocument.FilePath);
            // Example: for dir/Foo.proj the package looked for is dir/Binaries/Foo.App.nap.
            string packageFile = Path.Combine(Path.GetDirectoryName(projectDocument.FilePath), "Binaries", projectName + ".App.nap");
            if (File.Exists(packageFile))
            {
                var fileVersionInfo = FileVersionInfo.GetVersionInfo(packageFile);
                if (fileVersionInfo.ProductVersion != null)
                {
                    // ProductVersion has to be a dotted numeric version here, since the Version
                    // constructor throws on other text.
                    version = new Version(fileVersionInfo.ProductVersion);
                    return true;
                }
            }

            version = null;
            return false;
        }
    }
}
