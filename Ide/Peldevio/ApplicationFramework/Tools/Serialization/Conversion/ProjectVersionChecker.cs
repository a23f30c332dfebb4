using Core.Api.Application;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
  /// <summary>
  /// Helper class for comparing application versions to determine if a project load should trigger a conversion check
  /// </summary>
  internal class ProjectVersionChecker
  {
    /// <summary>
    /// Get the version of the framework for determining if conversion should be run.
    /// </summary>
    /// <returns>framwork version</returns>
    public static Version GetFrameworkVersion()
    {
      return typeof(ICoreApplication).Assembly.GetName().Version;
    }

    /// <summary>
    /// The product version of the running tool, written into converted projects.
    /// </summary>
    /// <returns>tool version</returns>
    public static Version GetCurrentProductVersion()
    {
      return Assembly.GetExecutingAssembly().GetName().Version;
    }

    /// <summary>
    /// Determines if a project version matches the application support version
    /// </summary>
    /// <param name="projectVersion">the version of the project</param>
    /// <returns>Returns true if the project is up to date for use.</returns>
    public bool VerifyProjectVersion(Version projectVersion)
    {
      Version toolVersion = Assembly.GetExecutingAssembly().GetName().Version;

      return projectVersion != null ? projectVersion == toolVersion : false;
    }

    /// <summary>
    /// Determines if the target framework version for ait tool matches the application support version
    /// </summary>
    /// <param name="project">the project document</param>
    /// <returns>Returns true if framework version and project core api version match</returns>
    public bool VerifyFrameworkVersion(IProjectDocument project)
    {
      Version frameworkVersion = GetFrameworkVersion();

      // Compares the project's CoreApiVersion with the version of the assembly that holds
      // ICoreApplication. A null value never matches.
      return project.CoreApiVersion != null ? project.CoreApiVersion == frameworkVersion : false;
    }

    /// <summary>
    /// Determines if the target version of the application provided is older than the application version
    /// </summary>
    /// <param name="versionToCheck"></param>
    /// <returns>true if provided version is missing or older, false otherwise</returns>
    public bool IsProjectVersionOlderThanTool(Version versionToCheck)
    {
      Version toolVersion = Assembly.GetExecutingAssembly().GetName().Version;

      return versionToCheck == null || toolVersion.Major > versionToCheck.Major || (toolVersion.Major == versionToCheck.Major && toolVersion.Minor > versionToCheck.Minor);
    }

    /// <summary>
    /// Determines if a project saved by the given product version needs the SlaveXP update: no code
    /// shows a version the update came with, so it is due for any project older than the tool.
    /// </summary>
    /// <param name="projectVersion">the product version of the project</param>
    /// <returns>true if the version is missing or older than the tool</returns>
    public bool IsSlaveXpUpdateRequired(Version projectVersion)
    {
      return IsProjectVersionOlderThanTool(projectVersion);
    }
  }
}
