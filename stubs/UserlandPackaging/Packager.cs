// Stand-in for Userland.Packaging.Metadata's Packager: packs a folder and its manifest into one zip package file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Userland.Packaging.Metadata
{
    public interface IResult
    {
        bool Success { get; }

        IEnumerable<string> Errors { get; }
    }

    public static class Packager
    {
        /// <summary>
        /// The name of the manifest entry in the package.
        /// </summary>
        public const string ManifestEntryName = "manifest.json";

        /// <summary>
        /// Writes outputFolder/packageFileName: every file below inputFolder (except the excluded relative paths) and the
        /// manifest as JSON. Errors are returned, not thrown.
        /// </summary>
        public static Task<IResult> CreatePackageAsync(string inputFolder, string outputFolder, ManifestBase manifest, string packageFileName, string[] excludedFiles, CompressionLevel compressionLevel)
        {
            return Task.Run<IResult>(() =>
            {
                try
                {
                    if (!Directory.Exists(inputFolder))
                    {
                        return new Result(string.Format("The folder '{0}' does not exist.", inputFolder));
                    }

                    Directory.CreateDirectory(outputFolder);
                    var packagePath = Path.Combine(outputFolder, packageFileName);
                    var excluded = new HashSet<string>(excludedFiles ?? new string[0], StringComparer.OrdinalIgnoreCase);
                    var root = Path.GetFullPath(inputFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (File.Exists(packagePath))
                    {
                        File.Delete(packagePath);
                    }

                    using (var archive = ZipFile.Open(packagePath, ZipArchiveMode.Create))
                    {
                        foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).Where(f => !string.Equals(Path.GetFullPath(f), Path.GetFullPath(packagePath), StringComparison.OrdinalIgnoreCase)))
                        {
                            var entryName = file.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
                            if (!excluded.Contains(entryName))
                            {
                                archive.CreateEntryFromFile(file, entryName, compressionLevel);
                            }
                        }

                        using (var writer = new StreamWriter(archive.CreateEntry(ManifestEntryName, compressionLevel).Open()))
                        {
                            writer.Write(JsonConvert.SerializeObject(manifest, Formatting.Indented));
                        }
                    }

                    return new Result();
                }
                catch (IOException e)
                {
                    return new Result(e.Message);
                }
                catch (UnauthorizedAccessException e)
                {
                    return new Result(e.Message);
                }
            });
        }

        private sealed class Result : IResult
        {
            public Result(params string[] errors)
            {
                Errors = errors;
            }

            public bool Success
            {
                get { return !Errors.Any(); }
            }

            public IEnumerable<string> Errors { get; }
        }
    }
}
