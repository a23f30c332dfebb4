/*
 * Exports an IRuntimeToolProvider for SMSSenderTool by deriving from RuntimeToolBase with that
 * type argument, and its constructor adds no behaviour.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.SMS
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class SmsSenderToolProvider : RuntimeToolBase<SMSSenderTool>
    {
        public SmsSenderToolProvider()
        {
        }
    }
}
