/*
 * Contract that returns a read-only collection of strings for the .NET reference assemblies.
 */
using System;
using System.Collections.Generic;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    internal interface IDotNetRuntimeAssemblyProvider
    {
        IReadOnlyCollection<String> GetDotNetReferenceAssemblies();
    }
}
