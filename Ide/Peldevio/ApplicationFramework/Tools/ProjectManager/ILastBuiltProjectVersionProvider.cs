/*
 * Reports a project document's last built version through a bool result and an out Version.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal interface ILastBuiltProjectVersionProvider
    {
        bool GetLastBuildVersion(ProjectDocument projectDocument, out Version version);
    }
}
