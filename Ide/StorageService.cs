/*
 * Builds the storage service from all exported storage providers and wraps it in a tool module
 * that registers it lazily. The constructor throws if two providers share a display name, and
 * otherwise registers them sorted by that name. Stop disposes the service only if it has been
 * created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;

using Peldevio.ApplicationFramework.Storage.Common;

[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
[Export(typeof(IStorageService))]
internal sealed class StorageService : StorageServiceCF
{
	[ImportingConstructor]
	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	public StorageService([ImportMany] IEnumerable<IStorageProvider> itemFactories)
	{
		// The sequence is reused when it is already an array, which avoids enumerating the import
		// a second time.
		IStorageProvider[] transforms = itemFactories as IStorageProvider[] ?? itemFactories.ToArray();

		// Comparing the count of distinct names with the total count detects any duplicate. For
		// example, names A, B, A give 2 against 3 and throw before any provider is registered.
		if ((transforms.Select(transform => transform.DisplayName).Distinct().Count()) !=
			transforms.Count())
		{
			throw new ArgumentException(FormattableString.Invariant($"{nameof(StorageService)} init: all transforms required to have a unique display name."), nameof(itemFactories));
		}

		foreach (var transform in transforms.OrderBy(transform => transform.DisplayName))
		{
			this.RegisterStorageProvider(transform);
		}
	}
}

[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
[PeldevioTool]
internal sealed class StorageServiceModule : AccessGatedTool
{
	private readonly Lazy<IStorageService> storage;

	[ImportingConstructor]
	public StorageServiceModule(Lazy<IStorageService> storage)
	{
		this.storage = storage;
	}

	protected override void RegisterServices()
	{
		this.RegisterLazyService<IStorageService>(this.storage);
	}

	protected override void Stop()
	{
		// Checking IsValueCreated keeps Stop from creating the service only to dispose it.
		if (this.storage.IsValueCreated)
		{
			this.storage.Value.DisposeDisposable();
		}

		base.Stop();
	}

	/// <summary>
	/// Gets a list of the assemblies that should be ubnormally (during a session
	/// other than the normal PELDEVIO start) loaded for accessing components
	/// of the module
	/// </summary>
	/// <returns>string[]</returns>
	protected override string[] GetReferencedAssemblies(Core.Api.Platform.TargetPlatform targetPlatform)
	{
		return this.storage.Value.GetReferencedAssemblies(null);
	}
}
