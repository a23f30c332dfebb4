/*
 * Raises SelectionDone and finalizes closing, optionally with a Windows Forms DialogResult.
 */
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IFinalizeClosing
    {
        event EventHandler SelectionDone;
        void FinalizeClose();
        void FinalizeClose(DialogResult dialogResult);
    }
}
