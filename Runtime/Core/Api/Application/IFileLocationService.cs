namespace Core.Api.Application {
  using System;
  using System.Diagnostics.CodeAnalysis;
  using Core.Api.Platform;

  /// <summary>
  /// Class that provides a centralized service responsible for handling all user-related data-files
  /// </summary>
  public interface IFileLocationService {
    /// <summary>
    /// Get the absolute filePath for a specific file include the filename
    /// </summary>
    /// <param name="fileName"> The name of the file to get the absolute path to</param>
    /// <exception cref="FileNotFoundException">Throws the FileNotFound-exception if the file do not exist on the harddrive</exception>
    /// <returns></returns>
    string GetFilePath(string fileName);

    /// <summary>
    /// Get the absolute filePath for a specific file include the filename
    /// </summary>
    /// <param name="fileName"> The name of the file to get the absolute path to</param>
    /// <param name="target"> The platform for the file the get the absolute path to</param>
    /// <param name="targetPlatformVersion">The build of core that the file should be compiled with</param>
    /// <param name="cpuArchitecture">The hardware architecture on which the file should run, can be either Neutral, e.g. .Net byte code, In which case it can be used on all hardware architectures or an Specific architecture such as x86</param>
    /// <exception cref="FileNotFoundException">Throws the FileNotFound-exception if the file do not exist on the harddrive</exception>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "cpu")]
    string GetFilePath(string fileName, TargetPlatform target, TargetPlatformVersion targetPlatformVersion, DI.PlatformFactory.CpuArchitecture cpuArchitecture);

    /// <summary>
    /// Gets a list of all dependent assemblies for the assembly type
    /// </summary>
    /// <param name="type"> type to get the referenced file paths to</param>
    string[] GetReferencedFilePaths(Type type);

    /// <summary>
    /// Get the absolute filePath for a driver with the corresponding directory within the system files.
    /// </summary>
    /// <param name="fileName"> The name of the file to get the absolute path to</param>
    /// <exception cref="FileNotFoundException">Throws the FileNotFound-exception if the file do not exist on the harddrive</exception>
    /// <returns></returns>
    string GetDriverFilePath(string fileName);
  }
} 
