using System.ComponentModel.Composition;
using Core.Api.Platform;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
	/// <summary>Provides Web Server config tool.</summary>
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class WebServerConfigToolProvider : RuntimeToolBase<WebServerConfigToolCF>
	{
	}
}
