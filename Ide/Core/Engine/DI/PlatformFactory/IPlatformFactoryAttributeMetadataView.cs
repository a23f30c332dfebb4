using System;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;

namespace Core.Engine.DI.PlatformFactory
{
	/// <summary>
	/// MEF metadata view of a platform factory export: the values <see cref="PlatformFactoryAttribute"/> adds, and
	/// the values of its <see cref="PlatformFactoryUsageAttribute"/>s as arrays, one entry per usage attribute.
	/// </summary>
	public interface IPlatformFactoryAttributeMetadataView
	{
		Type InstanceType { get; }

		Type ContractType { get; }

		int ExportTypePriorityOrder { get; }

		Type FeatureType { get; }

		TargetPlatform[] Platform { get; }

		CpuArchitecture[] CpuArchitecture { get; }

		bool[] ForSimulation { get; }

		bool[] ForDesignTime { get; }
	}
}
