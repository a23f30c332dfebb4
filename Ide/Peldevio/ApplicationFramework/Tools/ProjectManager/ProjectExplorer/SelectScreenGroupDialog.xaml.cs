/*
 * Code-behind for a dialog where the user picks a screen group. It keeps no state of its own: it
 * forwards Setup and SelectedGroup to its view model and closes itself after the base OK handling.
 */
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    public partial class SelectScreenGroupDialog : DialogWindow
    {
        public SelectScreenGroupDialog()
        {
            InitializeComponent();

            this.MakeMainWindowOwner();
        }

        protected override void OnOK()
        {
            base.OnOK();

            Close();
        }
        public IScreenGroupProjectItem SelectedGroup => GetViewModel<SelectScreenGroupDialogWindowViewModel>().SelectedGroup;

        /// <summary>
        /// Call this before showing the dialog so the item's current group is preselected.
        /// </summary>
        public void Setup(IScreenDesignerProjectItem projectItem)
        {
            GetViewModel<SelectScreenGroupDialogWindowViewModel>().Setup(projectItem);
        }
    }
}
