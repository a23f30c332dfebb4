/*
 * Presents the advanced transfer options as bindable properties and keeps them in step with a
 * TransferOptionsState store. State comes in through Update, which copies each state field into a
 * property. Each setter returns early when the value is unchanged and otherwise raises change
 * notification. The Password, IpAddress and IPAddressHasError setters also dispatch an action to
 * the store. The toggle commands dispatch their property's current value, so user edits leave this
 * class as actions.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ReduiX;
using TransferGUI.Resources;
using TransferGUI.Services;

namespace TransferGUI.ViewModels.Controls;

internal class AdvancedOptions : ReduxViewModelBase<TransferOptionsState>
{
    private string? m_Password;
    private string? m_IpAddress;
    private bool m_IPAddressHasError;
    private bool is_password_shown;
    private bool is_expanded;
    private bool is_ip_address_manually_entered;
    private bool should_copy_project_to_memory_card;
    private bool has_selection_error;
    private bool is_password_protected;
    private bool should_download_source_code;

    /// <summary>
    /// Static, so one value is shared by every instance, and setting it raises no change
    /// notification; Update overwrites it from each state it receives.
    /// </summary>
    public static bool ShouldDisableTimeout { get; set; }

    public string AdvancedHeaderText => TransferTexts.Advanced_Header;

    /// <summary>
    /// Both flags are re-read from the settings service on each access, with no notification if
    /// they change later.
    /// </summary>
    public bool ShowDownloadSourceCode => TransferSettingsService.Instance.IsStandalone ||
                                          TransferSettingsService.Instance.AlwaysDownloadProjectSources;

    public bool ShowCopyToMemoryCard => TransferSettingsService.Instance.IsTargetWindowsCe ||
                                        TransferSettingsService.Instance.AlwaysBackupProjectToMemoryCard;

    public bool IsPasswordShown
    {
        get => is_password_shown;
        set
        {
            if (is_password_shown == value)
            {
                return;
            }

            is_password_shown = value;

            RaisePropertyChanged(nameof(IsPasswordShown));
        }
    }

    public bool IsExpanded
    {
        get => is_expanded;
        set
        {
            if (is_expanded == value)
            {
                return;
            }

            is_expanded = value;

            RaisePropertyChanged(nameof(IsExpanded));
            // Also notifies a property whose name comes from the string table, so bindings on that
            // name refresh whenever IsExpanded changes.
            RaisePropertyChanged(StringTable.Lookup(35932));
        }
    }

    public bool IsIpAddressManuallyEntered
    {
        get => is_ip_address_manually_entered;
        set
        {
            if (is_ip_address_manually_entered == value)
            {
                return;
            }

            is_ip_address_manually_entered = value;

            RaisePropertyChanged(nameof(IsIpAddressManuallyEntered));
            RaisePropertyChanged(StringTable.Lookup(35954));
        }
    }

    public bool ShouldCopyProjectToMemoryCard
    {
        get => should_copy_project_to_memory_card;
        set
        {
            if (should_copy_project_to_memory_card == value)
            {
                return;
            }

            should_copy_project_to_memory_card = value;

            RaisePropertyChanged(nameof(ShouldCopyProjectToMemoryCard));
            RaisePropertyChanged(StringTable.Lookup(36023));
        }
    }

    public string? Password
    {
        get => m_Password;
        set
        {
            // Ordinal comparison: null equals null, and strings differing only in letter case
            // count as a change and are dispatched.
            if (string.Equals(m_Password, value, System.StringComparison.Ordinal))
            {
                return;
            }

            m_Password = value;

            RaisePropertyChanged(nameof(Password));

            // When Update assigns a password equal to the one already held, the check above
            // returns first, so no action is sent for it.
            Dispatch.Invoke(new PasswordChangedAction { Password = value });
        }
    }

    public bool HasSelectionError
    {
        get => has_selection_error;
        set
        {
            if (has_selection_error == value)
            {
                return;
            }

            has_selection_error = value;

            RaisePropertyChanged(nameof(HasSelectionError));
        }
    }

    public bool IsPasswordProtected
    {
        get => is_password_protected;
        set
        {
            if (is_password_protected == value)
            {
                return;
            }

            is_password_protected = value;

            RaisePropertyChanged(nameof(IsPasswordProtected));
            RaisePropertyChanged(StringTable.Lookup(36119));
        }
    }

    public bool ShouldDownloadSourceCode
    {
        get => should_download_source_code;
        set
        {
            if (should_download_source_code == value)
            {
                return;
            }

            should_download_source_code = value;

            RaisePropertyChanged(nameof(ShouldDownloadSourceCode));
            RaisePropertyChanged(StringTable.Lookup(36138));
        }
    }

    public bool IPAddressHasError
    {
        get => m_IPAddressHasError;
        set
        {
            if (m_IPAddressHasError == value)
            {
                return;
            }

            m_IPAddressHasError = value;

            RaisePropertyChanged(nameof(IPAddressHasError));

            // Update never assigns this property, so the flag is only sent to the store and is not
            // read back from it.
            Dispatch.Invoke(new ManualIpErrorAction { ManuallyEnteredIpAddressHasError = m_IPAddressHasError });
        }
    }

    public string? IpAddress
    {
        get => m_IpAddress;
        set
        {
            if (string.Equals(m_IpAddress, value, System.StringComparison.Ordinal))
            {
                return;
            }

            m_IpAddress = value;

            RaisePropertyChanged(nameof(IpAddress));

            // A state value that differs from the current one is dispatched back to the store when
            // Update assigns it here.
            Dispatch.Invoke(new IpAddressSetAction { IpAddress = m_IpAddress });
        }
    }

    /// <summary>
    /// Each read of a command property builds a new RelayCommand. On execution it dispatches the
    /// value IsExpanded already holds rather than inverting it.
    /// </summary>
    public ICommand ToggleVisibilityState => new RelayCommand(_ => Dispatch.Invoke(new VisibilityChangedAction { IsVisible = IsExpanded }));

    public ICommand ToggleDownloadSourceCodeSelection => new RelayCommand(_ => Dispatch.Invoke(new SetCheckedThreeAction { IsChecked = ShouldDownloadSourceCode }));

    public ICommand ToggleIpAddressManuallyEnteredSelection => new RelayCommand(_ => Dispatch.Invoke(new SetCheckedFourAction { IsChecked = IsIpAddressManuallyEntered }));

    /// <summary>
    /// Unlike the other toggles, this reads the static ShouldDisableTimeout, which is shared across
    /// instances.
    /// </summary>
    public ICommand ToggleDisableTimeoutSelection => new RelayCommand(_ => Dispatch.Invoke(new SetCheckedFiveAction { IsChecked = ShouldDisableTimeout }));

    public ICommand TogglePasswordProtectedSelection => new RelayCommand(_ => Dispatch.Invoke(new SetCheckedTwoAction { IsChecked = IsPasswordProtected }));

    public ICommand ToggleCopyProjectToMemoryCardSelection => new RelayCommand(_ => Dispatch.Invoke(new SetCheckedOneAction { IsChecked = ShouldCopyProjectToMemoryCard }));

    /// <summary>
    /// Every assignment goes through its setter, so only values that differ raise notifications.
    /// IpAddress and Password also dispatch a differing value back to the store.
    /// </summary>
    protected override void Update(TransferOptionsState state)
    {
        IpAddress = state.IpAddress;

        ShouldCopyProjectToMemoryCard = state.ShouldCopyProjectToMemoryCard;

        IsIpAddressManuallyEntered = state.IsIpAddressManuallyEntered;

        ShouldDisableTimeout = state.ShouldDisableTimeout;

        // This is true exactly when no device is selected. A non-empty selection gives
        // false.
        HasSelectionError = !state.SelectedDevices.Any();

        // Assigning here can trigger a PasswordChangedAction dispatch when the state's password
        // differs from the one held.
        Password = state.Password;

        IsPasswordProtected = state.IsPasswordProtected;

        ShouldDownloadSourceCode = state.ShouldDownloadSourceCode;

        // Besides IsExpanded itself, a change here also notifies the string-table property named
        // in the IsExpanded setter.
        IsExpanded = state.IsAdvancedSectionVisible;
    }
}
