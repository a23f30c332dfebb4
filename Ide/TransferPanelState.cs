using TransferGUI.Models;
using TransferGUI.Utilities.Enums;
using Transfer.Project;
using Transfer.Utilities;
using Transfer.Validation;
using Transfer.Validation.Transfer;

/// <summary>
///     All properties which make up a transfer.
/// </summary>
internal class TransferPanelState : ICloneable<TransferPanelState>
{
	/// <summary>
	///     Backing field for <see cref="CurrentLogText" />
	/// </summary>
	private string m_CurrentLogText;

	public DeviceEntry Device { get; set; }

	/// <summary>
	///     Gets or sets the current log text.
	/// </summary>
	internal string CurrentLogText
	{
		get => m_CurrentLogText;
        set => m_CurrentLogText = value;
    }

	/// <summary>
	///     The current status
	/// </summary>
	public PanelTransferLogStatus LogStatus { get; set; }

	/// <summary>
	///     The current items in the log
	/// </summary>
	public System.Collections.Generic.ICollection<LogItem> LogItems { get; set; }

	/// <summary>
	///     Determines whether or not the log should be shown
	/// </summary>
	public bool ShowLog { get; set; }

	/// <summary>
	///     Gets or sets the project's output files
	/// </summary>
	public ProjectOutputFiles ProjectOutputFiles { get; set; }

	/// <summary>
	///     Gets or sets the transfer's validation result.
	/// </summary>
	public ITransferValidation TransferValidationResult { get; set; }

	/// <summary>
	///     Gets or sets the terminal's validation result (i.e. the target terminal).
	/// </summary>
	public TerminalValidationResult TerminalValidationResult { get; set; }

	/// <summary>
	///     Gets or sets the index of the first log item which is an exception or -1 if there was no such item.
	/// </summary>
	public int FirstLogItemExceptionIndex { get; set; } = -1;

	/// <summary>
	///     Gets or sets the log file path for the transfer.
	/// </summary>
	public string LogFilePath { get; set; }

	/// <summary>
	/// Shallow copy: Device, LogItems and the validation results stay shared with the original, so
	/// changing them in place shows up in both.
	/// </summary>
	public TransferPanelState Clone()
	{
		return (TransferPanelState)MemberwiseClone();
	}
}
