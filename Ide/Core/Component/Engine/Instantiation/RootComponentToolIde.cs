/*
 * Exported through MEF as an IRuntimeToolProvider, it contributes RootComponentTool as its single
 * runtime tool type and registers no services of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.RuntimeControl;
using Core.Engine.Utilities;

namespace Core.Component.Engine.Instantiation
{
    #region IDE Tool Initializer

    [Export(typeof(IRuntimeToolProvider))]
    [PeldevioTool]
    internal sealed class
        RootComponentToolIde : ToolIde, IRuntimeToolProvider
    {
        public override void RegisterServices()
        {
        }

        IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
        {
            get
            {
                yield return typeof (RootComponentTool);
            }
        }
    }

    #endregion
}
