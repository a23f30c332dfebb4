/*
 * Exports the message box runtime tool provider through MEF, pairing MessageBoxToolCF with
 * MessageBoxTool through RuntimeToolBase without adding members.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Messagebox;

namespace Peldevio.ApplicationFramework.Tools.MessageBoxIde
{
  [Export(typeof(IRuntimeToolProvider))]
  internal sealed class MessageBoxRuntimeToolProvider : RuntimeToolBase<MessageBoxToolCF, MessageBoxTool>
  {
  }
}
