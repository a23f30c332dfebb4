/*
 * Shows the wizard's breadcrumb trail. Update mirrors the current step from the shared progress
 * state, and MoveToStep sends a step-change action through Dispatch, so the store decides which
 * step is shown.
 */
using System.Windows.Input;
using System.Linq;
using TransferGUI.Services;
using TransferGUI.Utilities.Enums;
using TransferGUI.Resources;

namespace TransferGUI.ViewModels.Controls;

class Breadcrumbs : ReduxViewModelBase<TransferProgressState>
{
    /// <summary>
    /// This constructor reads the transfer type from the settings service, so that service must be
    /// registered before the view model is created.
    /// </summary>
    public Breadcrumbs() : this(ServiceLocator.GetService<TransferSettingsService>().TransferType) { }

    public Breadcrumbs(TransferType transferType)
    {
        // The command parameter is cast to TransferSteps, so the binding must pass that enum.
        // Execution is gated by CanMove.
        MoveToStep = new RelayCommand(breadcrumb => Dispatch.Invoke(new TransferStepChangedAction { CurrentTransferStep = (TransferSteps)breadcrumb }), _ => CanMove);

        TransferPageText = transferType == TransferType.Download
            ? TransferTexts.Breadcrumb_Download
            : TransferTexts.Breadcrumb_Upload;
    }

    public bool CanMove
    {
        get => m_CanMove;
        set
        {
            if (m_CanMove == value)
                return;
            m_CanMove = value;
            RaisePropertyChanged("CanMove");
        }
    }
    private bool m_CanMove;

    public string TransferPageText { get; }

    public TransferSteps CurrentTransferStep
    {
        get => m_CurrentTransferStep;
        set
        {
            if (m_CurrentTransferStep == value)
                return;
            m_CurrentTransferStep = value;
            RaisePropertyChanged("CurrentTransferStep");
        }
    }
    private TransferSteps m_CurrentTransferStep;

    public ICommand MoveToStep { get; }


    protected override void Update(TransferProgressState state)
    {
        CurrentTransferStep = state.CurrentTransferStep;
        // Moving is allowed only with at least one device in the transfer and no action running.
        // For example, two devices with an action in progress give false.
        CanMove = state.DevicesInTransfer.Any() && !state.IsActionInProgress;
    }
}
