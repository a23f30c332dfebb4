/*
 * Typed variant of PreviewLocalDelegateCommand. The preview action receives the command parameter
 * cast to T, while the cancel action takes no argument. There are four constructors: a
 * FrameworkElement or a LocalViewModel, each with or without a can-execute predicate. The shorter
 * ones pass null for the predicate and chain to the longer ones, which store both actions. The
 * interface entry point filters out null parameters before calling the typed Preview.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.ViewModels;
using Microsoft.Windows.Input;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    public class PreviewLocalDelegateCommand<T> : LocalDelegateCommand<T>, IPreviewCommand
    {
        private readonly Action<T> _previewMethod;
        private readonly Action _cancelPreviewMethod;

        /// <summary>
        /// Passes null as the can-execute predicate to the five-argument LocalViewModel
        /// constructor.
        /// </summary>
        public PreviewLocalDelegateCommand(LocalViewModel containingViewModel, Action<T> executeMethod, Action<T> previewMethod, Action cancelPreviewMethod)
            : this(containingViewModel, executeMethod, null, previewMethod, cancelPreviewMethod)
        {
        }

        /// <summary>
        /// Passes null as the can-execute predicate to the five-argument FrameworkElement
        /// constructor.
        /// </summary>
        public PreviewLocalDelegateCommand(FrameworkElement containingElement, Action<T> executeMethod, Action<T> previewMethod, Action cancelPreviewMethod)
            : this(containingElement, executeMethod, null, previewMethod, cancelPreviewMethod)
        {
        }

        public PreviewLocalDelegateCommand(LocalViewModel containingViewModel, Action<T> executeMethod, Func<T, bool> canExecuteMethod, Action<T> previewMethod, Action cancelPreviewMethod)
            : base(containingViewModel, executeMethod, canExecuteMethod)
        {
            _previewMethod = previewMethod;
            _cancelPreviewMethod = cancelPreviewMethod;
        }

        public PreviewLocalDelegateCommand(FrameworkElement containingElement, Action<T> executeMethod, Func<T, bool> canExecuteMethod, Action<T> previewMethod, Action cancelPreviewMethod)
            : base(containingElement, executeMethod, canExecuteMethod)
        {
            _previewMethod = previewMethod;
            _cancelPreviewMethod = cancelPreviewMethod;
        }

        /// <summary>
        /// Virtual so a subclass can replace the preview step; a null preview action makes this a
        /// no-op.
        /// </summary>
        protected virtual void Preview(T parameter)
        {
            if (_previewMethod != null)
            {
                _previewMethod(parameter);
            }
        }

        /// <summary>
        /// The cancel action takes no argument, so it is not tied to the parameter previewed last.
        /// </summary>
        protected virtual void CancelPreview()
        {
            if (_cancelPreviewMethod != null)
            {
                _cancelPreviewMethod();
            }
        }

        #region IPreviewCommand Members

        void IPreviewCommand.Preview(object parameter)
        {
            // A null parameter returns before Preview, so the preview action never receives null
            // through this path.
            if (parameter == null)
            {
                return;
            }

            // A non-null parameter that is not a T makes this cast throw InvalidCastException.
            Preview((T)parameter);
        }

        void IPreviewCommand.CancelPreview()
        {
            CancelPreview();
        }

        #endregion
    }
}
