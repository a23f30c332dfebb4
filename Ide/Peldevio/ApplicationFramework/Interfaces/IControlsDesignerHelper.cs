using System;
using System.Collections.Generic;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface is to be implemented by anyone who wants to use tag browser by simply adding controls.
    /// </summary>
    public interface IControlsDesignerHelper
    {
        /// <summary>
        /// Returns a bool so that the caller can tell whether setup of the new control finished.
        /// </summary>
        bool FinalizeCreateControl(FrameworkElement control, IDictionary<string, object> initializationValues);
        /// <summary>
        /// Called when a control is deleted, so that state tied to it can be removed.
        /// </summary>
        void FinalizeDeleteControl(FrameworkElement control);
        void Clear(FrameworkElement control);
        /// <summary>
        /// Lists extra files that the element depends on.
        /// </summary>
        AdditionalFileInfoList GetAdditionalFileInfo(FrameworkElement frameworkElement);
        /// <summary>
        /// Called when the project target changes, with both the old and the new terminal.
        /// </summary>
        void TargetChanged(FrameworkElement frameworkElement, ITerminal oldTerminal, ITerminal newTerminal);
        IServiceProvider ServiceProvider { get; }
    }
}
