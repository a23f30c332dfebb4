using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    /// <summary>
    /// Wrapper for IQQI -
    /// Intellitap Quick Input - intellectual input of US English
    /// Developed by Fullpower Technologies and distributed by CEnet
    /// The IQQI product provides an QWERTY like keyboard 
    /// which supports word prediction, intellectual layout of characters and a smart inking interface
    /// 
    /// Requires dll files specific to CPU architecture
    /// x86 dll - IQQI_UI_API_WCE.dll
    /// ARM dll - IQQI_UI_API_904_WCE.dll
    /// </summary>
    internal static class IqqiWrapper
    {
        [DllImport("IQQI_UI_API_WCE.dll", EntryPoint = "SetInputType")]
        static extern private bool SetInputType(int TypeID);

        [DllImport("IQQI_UI_API_WCE.dll", EntryPoint = "SetAutoLearn")]
        static extern private bool SetAutoLearn(bool Enable);

        /// <summary>
        /// Performs any IQQI-specific customizations that are required
        /// </summary>
        /// <param name="isPassword">
        /// Pass in “true” for password field, 
        /// Pass in “false” for User and for all else which is not password
        /// For password it will ensure that the characters entered are disabled for learning
        /// </param>
        internal static void ConfigureKeyboard(bool isPassword)
        {
            //Configuring for User access - set to Full QWERTY and set AutoLearn to true
            if (!isPassword)
            {
                SetInputType(1);
                SetAutoLearn(true);
                return;
            }

            //Configuring for Password - keep the same layout and disable AutoLearn
            SetInputType(1);
            SetAutoLearn(false);  
        }
    }
}
