/*
 * A stand-alone window form of the transfer confirmation dialog. It binds to its own FileNames
 * list and exposes the selected entries. OK gives a DialogResult of true, and Cancel or any other
 * close gives false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Transfer.Interfaces;

namespace Peldevio.ApplicationFramework.Transfer
{
    /// <summary>
    /// Interaction logic for ProjectTransferConfirmationDialogStandAlone.xaml
    /// </summary>
    public partial class ProjectTransferConfirmationDialogStandAlone : Window
    {
        public static readonly DependencyProperty FileNamesProperty =
            DependencyProperty.Register("FileNames", typeof(IList<IProjectTransferConfirmInfo>), typeof(ProjectTransferConfirmationDialogStandAlone),
                new UIPropertyMetadata(null));

        public ProjectTransferConfirmationDialogStandAlone()
        {
            DataContext = this;
            // DataContext is assigned first, so bindings built by InitializeComponent resolve
            // against this window's FileNames.
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A close that set no result, such as the title-bar button, is recorded as false
            // instead of leaving the result null.
            if (!DialogResult.HasValue)
            {
                DialogResult = false;
            }
            base.OnClosing(e);
        }

        public IList<IProjectTransferConfirmInfo> FileNames
        {
            get { return (IList<IProjectTransferConfirmInfo>)GetValue(FileNamesProperty); }
            set { SetValue(FileNamesProperty, value); }
        }

        public IEnumerable<IProjectTransferConfirmInfo> SelectedFileNames
        {
            // Re-reads m_FileNames' current selection each time the sequence is enumerated, and
            // casts each item.
            get { return m_FileNames.SelectedItems.Cast<IProjectTransferConfirmInfo>(); }
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
