/*
 * A MEF metadata view over platform factory attributes, holding the instance and contract types.
 * It also holds arrays of platforms, CPU architectures, simulation flags and design-time flags.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using Peldevio.ApplicationFramework.Attributes;

    public interface IPlatformFactoryAttributeMetadataView
    {
        Type InstanceType { get; }
        Type ContractType { get; }
        TargetEnum[] Platform { get; }
        CpuArchitecture[] CpuArchitecture { get; }
        bool[] ForSimulation { get; }
        bool[] ForDesignTime { get; }
    }
}
