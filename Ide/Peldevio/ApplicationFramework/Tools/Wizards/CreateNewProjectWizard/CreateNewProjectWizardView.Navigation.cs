namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public partial class CreateNewProjectWizardView
    {
        /// <summary>
        /// Previous goes back from any tab but the first, Next goes on from any tab but the last,
        /// and Finish is offered on the last tab.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            int selectedIndex = m_TabControl.SelectedIndex;
            int lastIndex = m_TabControl.Items.Count - 1;

            IsPreviousEnabled = selectedIndex > 0;
            IsNextEnabled = selectedIndex < lastIndex;
            IsFinishedEnabled = selectedIndex == lastIndex;
        }
    }
}
