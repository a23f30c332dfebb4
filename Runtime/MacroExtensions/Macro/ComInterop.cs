namespace MacroExtensions.Macro
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Helpers to create COM instances on WinCE.
    /// </summary>
    public class ComInterop
    {
        /// <summary>
        /// Used to create a com instance on WinCE
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public static extern object CoCreateInstance(
            [In] ref Guid clsid,
            [MarshalAs(UnmanagedType.Interface)] object punkOuter,
            int context,
            [In] ref Guid iid);

        /// <summary>
        /// Create an Instance of a COM object on WinCE, like the MFC CreateDispatch on 802.3
        /// </summary>
        /// <param name="clsid">Macro Identifier</param>
        /// <param name="riid">Alwyas IADPMacro</param>
        /// <returns></returns>
        public static object CreateMacroDriverInstanceCE(ref Guid clsid, ref Guid riid)
        {
            const int CLSCTX_INPROCSERVER = 1;

            try
            {
                return CoCreateInstance(ref clsid, null, CLSCTX_INPROCSERVER, ref riid);
            }
            catch (DllNotFoundException)
            {
                // A system without COM (no ole32): the macro driver stand-in is activated instead
                return ADPMacro.ComActivation.CoCreateInstance(clsid);
            }
        }
    }
}
