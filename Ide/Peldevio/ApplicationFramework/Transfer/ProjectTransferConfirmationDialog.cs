/*
 * Shows a dialog that lists the entries in FileNames and reports the ones the user picked through
 * SelectedFileNames.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Transfer.Interfaces;

namespace Peldevio.ApplicationFramework.Transfer
{
    /// <summary>
    /// Interaction logic for ProjectTransferConfirmationDialog.xaml
    /// </summary>
    public partial class ProjectTransferConfirmationDialog : DialogWindow
    {
        public static readonly DependencyProperty FileNamesProperty =
            DependencyProperty.Register("FileNames", typeof(IList<IProjectTransferConfirmInfo>), typeof(ProjectTransferConfirmationDialog),
                new UIPropertyMetadata(null));

        /// <summary>
        /// DataContext is set before InitializeComponent, so bindings created while the markup
        /// loads resolve against this dialog's own properties.
        /// </summary>
        public ProjectTransferConfirmationDialog()
        {
            DataContext = this;
            InitializeComponent();
        }

        public IList<IProjectTransferConfirmInfo> FileNames
        {
            get { return (IList<IProjectTransferConfirmInfo>)GetValue(FileNamesProperty); }
            set { SetValue(FileNamesProperty, value); }
        }

        public IEnumerable<IProjectTransferConfirmInfo> SelectedFileNames
        {
            // Cast is lazy: m_FileNames' selection is read when the result is enumerated, not when
            // the property is read. An item that is not an IProjectTransferConfirmInfo throws
            // InvalidCastException at that point.
            get { return m_FileNames.SelectedItems.Cast<IProjectTransferConfirmInfo>(); }
        }
    }
}
