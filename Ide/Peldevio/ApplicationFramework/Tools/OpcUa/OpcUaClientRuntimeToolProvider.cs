/*
 * Exports a runtime tool provider through MEF, with all behaviour inherited from RuntimeToolBase
 * bound to OpcUaClientToolCF.
 */
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.OpcUaClient;
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;


namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    [Export(typeof(IRuntimeToolProvider))]
    public class OpcUaClientRuntimeToolProvider: RuntimeToolBase<OpcUaClientToolCF>
	{
		
	}
}
