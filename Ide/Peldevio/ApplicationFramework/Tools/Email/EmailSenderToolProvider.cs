/*
 * Exposes the email sender tool to runtime tool discovery through a MEF export of
 * IRuntimeToolProvider.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.Email
{
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class EmailSenderToolProvider : RuntimeToolBase<EmailSenderTool>
	{
	}
}
