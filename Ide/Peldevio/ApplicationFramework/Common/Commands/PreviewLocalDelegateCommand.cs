/*
 * Adds IPreviewCommand support to LocalDelegateCommand. Preview runs the stored preview action and
 * CancelPreview the stored cancel action, each a no-op when its action is null. The two
 * constructors differ only in whether the base command is tied to a FrameworkElement or a
 * LocalViewModel. The interface's Preview parameter is dropped, because these actions take none.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.ViewModels;
using Microsoft.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    public class PreviewLocalDelegateCommand : LocalDelegateCommand, IPreviewCommand
    {
        private readonly Action _previewMethod;
        private readonly Action _cancelPreviewMethod;

        public PreviewLocalDelegateCommand(FrameworkElement containingElement, Action executeMethod, Func<bool> canExecuteMethod, Action previewMethod, Action cancelPreviewMethod)
            : base(containingElement, executeMethod, canExecuteMethod)
        {
            _previewMethod = previewMethod;
            _cancelPreviewMethod = cancelPreviewMethod;
        }

        public PreviewLocalDelegateCommand(LocalViewModel containingViewModel, Action executeMethod, Func<bool> canExecuteMethod, Action previewMethod, Action cancelPreviewMethod)
            : base(containingViewModel, executeMethod, canExecuteMethod)
        {
            _previewMethod = previewMethod;
            _cancelPreviewMethod = cancelPreviewMethod;
        }

        /// <summary>
        /// Virtual so a subclass can replace the preview step; the default only runs the stored
        /// action.
        /// </summary>
        protected virtual void Preview()
        {
            if (_previewMethod != null)
            {
                _previewMethod();
            }
        }

        protected virtual void CancelPreview()
        {
            if (_cancelPreviewMethod != null)
            {
                _cancelPreviewMethod();
            }
        }

        #region IPreviewCommand Members

        /// <summary>
        /// The parameter is discarded; use the generic variant when the preview action needs it.
        /// </summary>
        void IPreviewCommand.Preview(object parameter)
        {
            Preview();
        }

        void IPreviewCommand.CancelPreview()
        {
            CancelPreview();
        }

        #endregion
    }
}
