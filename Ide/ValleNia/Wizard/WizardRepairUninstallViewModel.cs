/*
 * Exposes two caller-supplied commands, one for repair and one for uninstall, so the maintenance
 * page can bind its buttons to them. The class keeps no other state and passes the commands on
 * without a null check.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Input;

    public class WizardRepairUninstallViewModel : WizardViewModel
    {
        #region Constructors

        public WizardRepairUninstallViewModel(ICommand repairCommand, ICommand uninstallCommand)
        {
            m_RepairCommand = repairCommand;
            m_UninstallCommand = uninstallCommand;
        }

        #endregion

        #region Fields

        private readonly ICommand m_UninstallCommand;
        private readonly ICommand m_RepairCommand;

        #endregion

        #region Public Properties

        public ICommand RepairCommand
        {
            get { return m_RepairCommand; }
        }

        public ICommand UninstallCommand
        {
            get { return this.m_UninstallCommand; }
        }
        #endregion
    }
}
