using System;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    /// <summary>
    /// Thrown when the project fails its validation before a build; the validators have reported
    /// the reasons.
    /// </summary>
    internal class BuildValidationException : Exception
    {
    }
}
