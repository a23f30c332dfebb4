/*
 * Makes the HTTPS runtime tool available to MEF composition as an IRuntimeToolProvider, taking all
 * its behaviour from RuntimeToolBase.
 */
using Core.Api.DI;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Https;

namespace Peldevio.ApplicationFramework.Tools.IndependentRuntimeTools
{
    [System.ComponentModel.Composition.Export(typeof(IRuntimeToolProvider))]    
    sealed class HttpsToolProvider : RuntimeToolBase<HttpsToolCF, HttpsTool>
    {
    }
}
