/*
 * Exports an IRuntimeToolProvider through MEF whose tool types come entirely from the generic
 * base, using StorageToolCF.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.Storage.Common;
using Storage.RuntimeControl;

[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
[Export(typeof(IRuntimeToolProvider))]
internal sealed class StorageRuntimeToolProvider : RuntimeToolBase<StorageToolCF>
{
}
