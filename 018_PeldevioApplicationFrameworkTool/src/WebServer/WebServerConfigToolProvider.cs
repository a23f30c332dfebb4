using System.ComponentModel.Composition;
using Core.Api.Container;
using Core.Api.Platform;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.Common.Platform.TargetRuntimes;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Compositions.AutoConnection;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
	/// <summary>Provides Web Server config tool.</summary>
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class WebServerConfigToolProvider : RuntimeToolBase<WebServerConfigToolCF>
	{
	}
}
