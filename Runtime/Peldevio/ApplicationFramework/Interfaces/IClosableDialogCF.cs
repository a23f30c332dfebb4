/*
 * A dialog that can be closed and raises Closed; it redeclares GetHashCode.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IClosableDialogCF
    {
        event EventHandler Closed;
        void Close();

        int GetHashCode();
    }
}
