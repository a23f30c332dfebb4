using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.Encryption
{
	/// <summary>
	/// Provides the encryption service tool at runtime.
	/// </summary>
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class EncryptionToolProvider : RuntimeToolBase<EncryptionServiceTool>
	{
	}
}
