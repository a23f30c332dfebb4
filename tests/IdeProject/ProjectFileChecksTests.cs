using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests.IdeProject
{
    // Checks the project manager runs on files before an export or build: the long file paths
    // validator over the project folder, and the assembly version validator's file info utility,
    // which reads an assembly's identity from its metadata. Both classes are internal to the IDE
    // assembly, so they are reached by name.
    public class ProjectFileChecksTests
    {
        private static readonly Assembly Ide = typeof(Peldevio.ApplicationFramework.Interfaces.IProtectableItemsReferenceServiceIde).Assembly;

        private static object Create(string typeName, params object[] args)
        {
            return Activator.CreateInstance(Ide.GetType(typeName, true), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        [Fact]
        public void LongFilePathsValidatorPassesAProjectFolderWhosePathsFitIn260Characters()
        {
            var root = Path.Combine(Path.GetTempPath(), "lfp" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(Path.Combine(root, "Screens"));
                File.WriteAllText(Path.Combine(root, "Screens", "Screen1.xml"), "");
                var validator = Create("Peldevio.ApplicationFramework.Tools.ProjectManager.LongFilePathsValidator");
                var validate = validator.GetType().GetMethod("Validate", new[] { typeof(string), typeof(string).MakeByRefType() });

                var args = new object[] { root, null };
                Assert.True((bool)validate.Invoke(validator, args));
                Assert.Null(args[1]);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void FileInfoUtilityRecordsTheAssemblyVersionFromTheMetadata()
        {
            var assembly = typeof(Assert).Assembly;
            var utility = Create("Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion.CachedFileInfoUtility",
                Create("Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion.FileInfoUtility"));

            var info = utility.GetType().GetMethod("Get").Invoke(utility, new object[] { assembly.Location });

            Assert.Equal(assembly.GetName().Version.ToString(), info.GetType().GetProperty("AssemblyVersion").GetValue(info));
        }

        [Fact]
        public void AssemblyValidationReportsABuiltAssemblyWhoseFileVersionDiffersFromTheRuntimes()
        {
            const string ns = "Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion.";
            var infoType = Ide.GetType(ns + "AssemblyFileInformation", true);
            var built = Create(ns + "AssemblyFileInformation", @"out/Lib.dll", "Lib, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "1.0.0.0", "1.0.0.5");
            var runtime = Create(ns + "AssemblyFileInformation", @"runtime/lib.DLL", "Lib, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "1.0.0.0", "1.0.0.7");
            var validation = Create(ns + "ProjectAssemblyValidation", Create(ns + "FileInfoUtility"));
            var list = typeof(System.Collections.Generic.List<>).MakeGenericType(infoType);
            var builtList = Activator.CreateInstance(list); list.GetMethod("Add").Invoke(builtList, new[] { built });
            var runtimeList = Activator.CreateInstance(list); list.GetMethod("Add").Invoke(runtimeList, new[] { runtime });

            var valid = (System.Collections.ICollection)validation.GetType().GetMethod("GetValidAssemblies").Invoke(validation, new[] { builtList, runtimeList, true });
            var errors = (System.Collections.IDictionary)validation.GetType().GetProperty("ValidationErrors").GetValue(validation);

            Assert.Equal(0, valid.Count);
            Assert.True(errors.Contains(@"out/Lib.dll"));
        }
    }
}
