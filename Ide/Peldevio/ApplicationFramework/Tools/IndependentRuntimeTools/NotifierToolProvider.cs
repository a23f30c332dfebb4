/*
 * Publishes NotifierService through MEF under IRuntimeToolProvider; every member comes from
 * RuntimeToolBase, and the empty body adds nothing of its own.
 */
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Notifications;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.Common;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.IndependentRuntimeTools
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class NotifierToolProvider : RuntimeToolBase<NotifierService>
    {

    }
}
