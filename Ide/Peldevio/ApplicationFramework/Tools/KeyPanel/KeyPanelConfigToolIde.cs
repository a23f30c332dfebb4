/*
 * Exports an IDE tool through MEF as an IRuntimeToolProvider, and its RuntimeTools sequence yields
 * exactly one runtime tool type, KeyPanelConfigToolCF. The getter is an iterator, so each
 * enumeration builds a new sequence holding that single type.
 */
using Core.Api.DI;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.Common.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.KeyPanel
{
    [Export(typeof(IRuntimeToolProvider))]
    [PeldevioTool]
    public class KeyPanelConfigToolIde : ToolBaseIde, IRuntimeToolProvider
    {
        public IEnumerable<Type> RuntimeTools
        {
            get
            {
                yield return typeof(KeyPanelConfigToolCF);
            }
        }
    }
}
