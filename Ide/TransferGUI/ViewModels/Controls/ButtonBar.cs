/*
 * Backs the wizard's button bar. The transfer, verify and close commands and their captions are
 * assigned from outside, while paging between file selection and verification follows the shared
 * progress state. Update caches the current step and the pagination flag that ChangePage reads,
 * then asks WPF to requery which commands can run.
 */
using System.Windows.Input;
using TransferGUI.Services;
using TransferGUI.Utilities.Enums;
using TransferGUI.Resources;
using System.Linq;

namespace TransferGUI.ViewModels.Controls;

class ButtonBar : ReduxViewModelBase<TransferProgressState>
{
    public ButtonBar() : this(ServiceLocator.GetService<TransferSettingsService>().TransferType) { }

    public ButtonBar(TransferType transferType)
    {
        // From Verification this goes to FileSelection, and from any other step it goes to
        // Verification. It relies on the step cached by the last Update.
        ChangePage = new RelayCommand(_ => { Dispatch.Invoke(new TransferStepChangedAction { CurrentTransferStep = m_CurrentPage == TransferSteps.Verification ? TransferSteps.FileSelection : TransferSteps.Verification }); }, _ => m_IsPaginationEnabled);
        // Verification is offered only for downloads.
        CanVerify = transferType == TransferType.Download;
    }

    public string PaginateButtonText
    {
        get => m_PaginateButtonText;
        set
        {
            if (m_PaginateButtonText == value)
                return;
            m_PaginateButtonText = value;
            RaisePropertyChanged("PaginateButtonText");
        }
    }
    private string m_PaginateButtonText;

    public ICommand CloseWindow
    {
        get => m_CloseWindow;
        set
        {
            if (Equals(m_CloseWindow, value))
                return;
            m_CloseWindow = value;
            RaisePropertyChanged("CloseWindow");
        }
    }
    private ICommand m_CloseWindow;

    public ICommand ChangePage { get; }

    public ICommand Verify
    {
        get => m_Verify;
        set
        {
            if (Equals(m_Verify, value))
                return;
            m_Verify = value;
            RaisePropertyChanged("Verify");
        }
    }
    private ICommand m_Verify;

    public bool CanVerify { get; }

    /// <summary>
    /// Each read builds a new Breadcrumbs, which resolves the settings service again.
    /// </summary>
    public Breadcrumbs BreadcrumbsSmart { get => new Breadcrumbs(); }

    public string TransferButtonText
    {
        get => m_ActionButtonText;
        set
        {
            if (m_ActionButtonText == value)
                return;
            m_ActionButtonText = value;
            RaisePropertyChanged("TransferButtonText");
        }
    }
    private string m_ActionButtonText;

    public ICommand Transfer
    {
        get => m_DoTransfer;
        set
        {
            if (Equals(m_DoTransfer, value))
                return;
            m_DoTransfer = value;
            RaisePropertyChanged("Transfer");
        }
    }
    private ICommand m_DoTransfer;

    protected override void Update(TransferProgressState state)
    {
        m_CurrentPage = state.CurrentTransferStep;

        PaginateButtonText = state.CurrentTransferStep == TransferSteps.FileSelection
            ? TransferTexts.Next
            : TransferTexts.Previous;

        // Uses the same rule as the breadcrumbs: at least one device and no running action.
        m_IsPaginationEnabled = state.DevicesInTransfer.Any() && !state.IsActionInProgress;

        // The pagination flag is a plain field that raises no notification. Buttons bound to
        // ChangePage are refreshed by asking the command manager to requery, and this call runs on
        // the application dispatcher.
        ServiceLocator.GetService<ApplicationDispatcherService>().Invoke(CommandManager.InvalidateRequerySuggested);
    }

    private bool m_IsPaginationEnabled = false;
    private TransferSteps m_CurrentPage;
}
