using System;
#if WindowsCE
using Microsoft.WindowsCE.Forms;

using OpenNETCF.Windows.Forms;
#endif
using System.Linq;

using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    ///     Klavye platforma özgü şekilde belirlenen yardımcı sınıftı.
    /// </summary>
    public static class KeyboardHelperFactory
    {
        #region Statics
        public const string DefaultKeyboardName = "US";
        private static readonly IKeyboardHelper keyboardWrapper;

        private static IKeyboardLayoutInfo defaultKeyboardLayout;
        #endregion // Statics

        #region Constructor

        static KeyboardHelperFactory()
        {
            keyboardWrapper = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IKeyboardHelper>();

            if (keyboardWrapper == null)
                throw new NullReferenceException("OpenNETCF library not available");
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Klavye platforma özgü şekilde belirlenen yardımcı sınıfı bilgisi döner.
        /// </summary>
        public static IKeyboardHelper KeyboardHelper
        {
            get { return keyboardWrapper; }
        }

        /// <summary>
        /// Projenin varsayılan klavye düzenini belirtir.
        /// </summary>
        public static IKeyboardLayoutInfo DefaultLayout
        {
            get
            {
                if (defaultKeyboardLayout != null)
                    return defaultKeyboardLayout;

                var keyboard = DefaultKeyboardName;

                ISettings settings = GlobalsBase.Instance;

                if (settings?.ProjectSettings != null)
                {
                    if (PeldevioDesignerProperties.IsInDesignMode || settings.ProjectSettings.IsOnScreenKeyboardEnabled)
                        keyboard = settings.ProjectSettings.KeyboardLayoutName;
                    else
                    {
                        defaultKeyboardLayout = KeyboardHelper.SystemDefaultKeyboardLayouts.FirstOrDefault();
                        return defaultKeyboardLayout;
                    }
                }

                defaultKeyboardLayout = KeyboardHelper.GetKeyboardLayout(keyboard);

                return defaultKeyboardLayout;
            }
        }
        #endregion // Properties
    }
}
