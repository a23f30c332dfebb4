/*
 * Model state holding the selected terminal's info, null until set.
 */
using Transfer.Communication;

internal class TerminalSelectionState : ModelBase
{
	public ITerminalInfo Terminal { get; set; }
}
