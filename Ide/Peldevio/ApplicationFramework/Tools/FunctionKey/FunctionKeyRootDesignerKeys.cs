using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    internal sealed partial class FunctionKeyRootDesigner
    {
        /// <summary>
        /// The key code of the first function key; the keys run on from it (F1, F2, ...), as the
        /// runtime's function key manager handles them.
        /// </summary>
        private const int InitialKeyCode = (int)Keys.F1;

        /// <summary>
        /// The keys a terminal that reports none gets: all the function keys the runtime's function
        /// key manager handles (F1 to F24).
        /// </summary>
        private const int DefaultNumberOfFunctionKeys = Keys.F24 - Keys.F1 + 1;
    }
}
