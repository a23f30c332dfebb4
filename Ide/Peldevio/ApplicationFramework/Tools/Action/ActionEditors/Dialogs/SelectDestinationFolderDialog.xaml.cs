/*
 * Code-behind for a WPF dialog whose Path and FileDirectory properties pass straight through to
 * the view model in DataContext, so callers read and write its state via the dialog. The
 * constructor loads the XAML, enables keyboard input when the window is used alongside Windows
 * Forms, and assigns an owner window.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.Dialogs
{
    public partial class SelectDestinationFolderDialog
    {
        /// <summary>
        /// Null when DataContext is unset or of another type, so Path and FileDirectory throw until
        /// a matching view model is assigned.
        /// </summary>
        private SelectDestinationFolderDialogViewModel ViewModel => this.DataContext as SelectDestinationFolderDialogViewModel;

        public string Path { get => this.ViewModel.Path; set => this.ViewModel.Path = value; }

        public FileDirectory FileDirectory { get => this.ViewModel.FileDirectory; set => this.ViewModel.FileDirectory = value; }

        public SelectDestinationFolderDialog()
        {
            InitializeComponent();
            ElementHost.EnableModelessKeyboardInterop(this);
            this.MakeMainWindowOwner();
        }

        public void SetTitle(string title)
        {
            this.Title = title;
        }

        public void SetHeader(string header)
        {
            this.ScriptFileDelete.Header = header;
        }
    }
}
