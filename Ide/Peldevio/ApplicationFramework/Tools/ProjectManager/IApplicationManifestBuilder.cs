/*
 * The resolver returns one of two manifest versions. Each builder exposes a version and creates a
 * ManifestBase from an id, name, version string and system requirements.
 */
using Userland.Packaging.Metadata;
using System;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Values are implicit: V2018_08 is 0 and V2022_05 is 1.
    /// </summary>
    internal enum ApplicationManifestVersion
    {
        V2018_08,

        V2022_05,
    }

    internal interface IApplicationManifestVersionResolver
    {
        ApplicationManifestVersion Resolve();
    }

    internal interface IApplicationManifestBuilder
    {
        ApplicationManifestVersion ApplicationManifestVersion { get; }
        ManifestBase CreateApplicationManifest(Guid id, string name, string version, ISystemRequirements systemRequirements);
    }
}
