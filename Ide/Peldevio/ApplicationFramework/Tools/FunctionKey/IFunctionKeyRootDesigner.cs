using System.ComponentModel.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    /// <summary>
    /// Interface for the FunctionKey Root Designer.
    /// </summary>
    internal interface IFunctionKeyRootDesigner : IDesignerBase, IRootDesigner
    {
        /// <summary>
        /// Called when next selected terminal changed.
        /// </summary>
        /// <param name="newSelectedTerminal">The current selected terminal</param>
        /// <param name="pastSelectedTerminal">The past selected terminal</param>
        /// <returns>String</returns>
        string TerminalChanged(ITerminal newSelectedTerminal,
            ITerminal pastSelectedTerminal);
    }
}
