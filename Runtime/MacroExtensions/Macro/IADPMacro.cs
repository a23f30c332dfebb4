/*
 * Imports an IUnknown-based COM interface identified by its Guid. RunMacro passes a display name
 * to the COM object, marshalled as a BSTR.
 */
using System;
using System.Runtime.InteropServices;

namespace MacroExtensions.Macro
{
    [ComVisible(false)]
    [Guid("49C97EDC-F013-4f90-BBBA-8A88814A7148")]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IADPMacro
    {
        void RunMacro([MarshalAs(UnmanagedType.BStr)] String lpszDisplayName);
    }
}
