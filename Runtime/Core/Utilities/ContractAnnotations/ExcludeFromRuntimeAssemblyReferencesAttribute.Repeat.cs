// ReSharper disable once CheckNamespace
namespace Core.Utilities.ContractAnnotations {
    using System;

    /// <summary>
    /// The assembly will be excluded from runtime assembly references.
    /// </summary>
    /// 
    /// <remarks>
    /// The attribute hints development tools that a specified assembly should
    /// be excluded from runtime assembly references. Commonly used
    /// contracts-only assemblies intended to use only at design time or for code
    /// analysis purposes.
    /// </remarks>
    /// 
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    // ReSharper disable once CheckNamespace
    internal sealed class ExcludeFromRuntimeAssemblyReferencesAttribute : Attribute {}
}
