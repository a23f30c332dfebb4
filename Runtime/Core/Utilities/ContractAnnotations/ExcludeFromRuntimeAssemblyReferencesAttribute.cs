/*
 * Declares an empty marker attribute that may be applied once per assembly.
 */
using System;

namespace Core.Utilities.ContractAnnotations
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ExcludeFromRuntimeAssemblyReferencesAttribute : Attribute
    {
    }
}
