/*
 * Exports an IRuntimeToolProvider through MEF. It declares no members, so all its behaviour comes
 * from RuntimeToolBase specialised for ObjectSerializationToolCF.
 */
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Core.Api.RuntimeControl;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.Serialization;

[Export(typeof(IRuntimeToolProvider))]
internal sealed class ObjectSerializationRuntimeToolProvider : RuntimeToolBase<ObjectSerializationToolCF>
{
}
