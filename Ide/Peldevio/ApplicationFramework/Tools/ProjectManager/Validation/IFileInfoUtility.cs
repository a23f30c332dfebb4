/*
 * Contract that converts a path between relative and absolute form, with one method for each
 * direction.
 */
using System.ComponentModel.Composition;
using Core.Api.Service;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    internal interface IFileInfoUtility
    {
        string BuildRelativePath(string path);

        string BuildAbsolutePath(string path);
    }
}
